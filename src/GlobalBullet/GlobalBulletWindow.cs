/*
 * The manager's bullets. The player picks a bullet type (SelectBullet) and fires it at a unit
 * (Fire); each shot spends one bullet of the day's magazine, which is full again at the start of
 * each day. A bullet only hits the units its kind is for: the recovery and shield bullets an
 * agent or officer who is alive, the slow bullet any unit that can be attacked, the execution
 * bullet a worker. While the window is disabled no bullet is fired. With a bullet chosen, a left
 * click fires it at the unit under the pointer; the window shows the bullets left.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GlobalBullet
{
    public class GlobalBulletWindow : MonoBehaviour, IObserver
    {
        private const float _recoverRate = 0.25f;
        private const float _shieldValue = 50f;
        private const float _shieldTime = 15f;
        private const float _slowTime = 10f;

        public static GlobalBulletWindow CurrentWindow { get; private set; }

        public int maxBullet = 10;
        public int remainBullet = 10;
        public GlobalBulletType currentBullet = GlobalBulletType.NONE;
        public Text remainText;

        private void Awake()
        {
            CurrentWindow = this;
            UpdateRemain();
        }

        private void OnEnable()
        {
            Notice.instance.Observe(NoticeName.OnStageStart, this);
        }

        private void OnDisable()
        {
            Notice.instance.Remove(NoticeName.OnStageStart, this);
        }

        public void OnNotice(string notice, params object[] param)
        {
            if (notice == NoticeName.OnStageStart)
            {
                remainBullet = maxBullet;
                currentBullet = GlobalBulletType.NONE;
                UpdateRemain();
            }
        }

        private void Update()
        {
            if (currentBullet == GlobalBulletType.NONE || !Input.GetMouseButtonDown(0))
            {
                return;
            }
            foreach (UnitMouseEventTarget target in UnitMouseEventManager.instance.GetCurrentPointerTargets())
            {
                UnitModel unit = target.target is WorkerUnit ? (UnitModel)((WorkerUnit)target.target).workerModel : target.target is CreatureUnit ? ((CreatureUnit)target.target).model : null;
                if (unit != null)
                {
                    Debug.Log("[Bullet] " + currentBullet + (Fire(unit) ? " fired at " : " refused for ") + unit.GetUnitName() + ", " + remainBullet + " left");
                    return;
                }
            }
        }

        private void UpdateRemain()
        {
            if (remainText != null)
            {
                remainText.text = remainBullet + "/" + maxBullet;
            }
        }

        public void SelectBullet(GlobalBulletType type)
        {
            currentBullet = type;
        }

        /// <summary>
        /// Fires the chosen bullet at target; false (and no bullet spent) when the window is
        /// disabled, none is chosen or left, or the bullet can't hit target.
        /// </summary>
        public bool Fire(UnitModel target)
        {
            if (!enabled || currentBullet == GlobalBulletType.NONE || remainBullet <= 0 || !CanHit(currentBullet, target))
            {
                return false;
            }
            remainBullet--;
            UpdateRemain();
            ApplyBullet(currentBullet, target);
            GlobalBulletEffect.GenEffect(currentBullet, target.GetCurrentViewPosition());
            return true;
        }

        public static bool CanHit(GlobalBulletType type, UnitModel target)
        {
            WorkerModel worker = target as WorkerModel;
            switch (type)
            {
                case GlobalBulletType.RECOVER_HP:
                case GlobalBulletType.RECOVER_MENTAL:
                case GlobalBulletType.RESIST_R:
                case GlobalBulletType.RESIST_W:
                case GlobalBulletType.RESIST_B:
                case GlobalBulletType.RESIST_P:
                case GlobalBulletType.EXCUTE:
                    return worker != null && !worker.IsDead();
                case GlobalBulletType.SLOW:
                    return target != null && target.IsAttackTargetable();
                default:
                    return false;
            }
        }

        /// <summary>
        /// What a bullet does to the unit it hits: a quarter of the maximum body or mind back, a
        /// shield against one kind of damage, a slow, or death.
        /// </summary>
        public static void ApplyBullet(GlobalBulletType type, UnitModel target)
        {
            WorkerModel worker = target as WorkerModel;
            switch (type)
            {
                case GlobalBulletType.RECOVER_HP:
                    worker.RecoverHP(worker.maxHp * _recoverRate);
                    break;
                case GlobalBulletType.RECOVER_MENTAL:
                    worker.RecoverMental(worker.maxMental * _recoverRate);
                    break;
                case GlobalBulletType.RESIST_R:
                case GlobalBulletType.RESIST_W:
                case GlobalBulletType.RESIST_B:
                case GlobalBulletType.RESIST_P:
                    // The resist bullets are consecutive in R, W, B, P order, as RwbpType from R.
                    target.AddUnitBuf(new BarrierBuf((RwbpType)(type - GlobalBulletType.RESIST_R + RwbpType.R), _shieldValue, _shieldTime));
                    break;
                case GlobalBulletType.SLOW:
                    target.AddUnitBuf(new SlowBulletBuf(_slowTime));
                    break;
                case GlobalBulletType.EXCUTE:
                    worker.SetDeadType(DeadType.EXECUTION);
                    worker.Die();
                    break;
            }
        }
    }
}
