/*
 * Runs one bloody-tree throw by Geburah. ParamInit registers OnThrowObject and OnAttackEnd as the
 * core script's damage and attack-end callbacks, OnStart turns Geburah to a random side and starts
 * the throw animation, and the animation later fires those callbacks. OnThrowObject launches a
 * projectile from the left-hand follower aimed 1000 units along the current facing and places a
 * shoot effect 2.5 units to that side. Built as a phase shift, the action also sets the animator
 * Phase to 1, refuses damage, and advances Geburah's phase at attack end; OnEnd clears both
 * callbacks and starts the bloody-tree timer.
 */
using UnityEngine;

namespace GeburahBoss
{
    public class BloodyTreeThrow : GeburahAction
    {
        /// <summary>
        /// When true, this throw also serves as the phase transition: it changes the animator
        /// phase, blocks damage and advances the phase once the attack ends.
        /// </summary>
        bool _isPhaseShift = false;
        public BloodyTreeThrow(GeburahCoreScript geburah, bool isPhaseShift=false) : base(geburah) {
            throwDirection = Random.value <= 0.5f ? UnitDirection.RIGHT : UnitDirection.LEFT;
            _isPhaseShift = isPhaseShift;
        }
        UnitDirection throwDirection = UnitDirection.RIGHT;
        /// <summary>
        /// Static, so every instance shares it; it is handed to each projectile made in
        /// OnThrowObject.
        /// </summary>
        public static DamageInfo _damage = GeburahStaticInfo.Projectile_BloodyTree;

        public override void ParamInit()
        {
            // Both callbacks have to be registered before the animation plays, because
            // OnThrowObject and OnAttackEnd only run when the core script invokes them.
            geburah.SetDamageInvoked(new GeburahActionMethod(OnThrowObject));
            geburah.SetAttackEndInvoked(new GeburahActionMethod(OnAttackEnd));

            if (_isPhaseShift)
            {
                //페이즈 2세팅으로 변경
                geburah.AnimScript.animator.SetInteger("Phase", 1);
            }
        }

        public override void OnStart()
        {
            base.OnStart();
            // OnThrowObject reads this facing back through movable.GetDirection to choose the side
            // the tree is thrown to.
            UnitDirection dir = Random.value <= 0.5f ? UnitDirection.RIGHT : UnitDirection.LEFT;
            geburah.movable.SetDirection(dir);

            geburah.AnimScript.OnThrowBloodyTree();
            geburah.MakeBattleDesc(GeburahStaticInfo.Id_BloodyTree);
        }

        public override void OnEnd()
        {
            // Clearing the callbacks stops later animation events from reaching this finished
            // action.
            geburah.ClearDamageInvoked();
            geburah.ClearAttackEndInvoked();
            geburah.OnStartBloodyTreeTimer();
        }
        public void OnAttackEnd()
        {
            if (_isPhaseShift)
            {
                // Runs at the moment the throw animation finishes, before EndAction, and only for
                // the phase-shift throw.
                geburah.MoveToNextPhase();
                geburah.IsInvincible = false;
            }
            EndAction();
        }

        public override bool CanTakeDamage()
        {
            // Only the phase-shift throw refuses damage; a normal throw can be hit.
            if (_isPhaseShift) return false;
            return true;
        }

        public void OnThrowObject()
        {
            GeburahProjectile proj = null;
            var origin = geburah.AnimScript.LeftHandFollower;
            Vector3 targetVec = Vector3.zero;
            UnitDirection dir = geburah.movable.GetDirection();
            // GenProjectile reports success through its return value; when it fails, only the
            // shoot effect and the sound below are produced.
            if (geburah.GenProjectile(origin, ProjectileType.BLOODYTREE, out proj))
            {
                proj.transform.localRotation = Quaternion.Euler(Vector3.zero);
                if (dir == UnitDirection.RIGHT)
                {
                    // The target is 1000 units to the right at hand height, so the flight is
                    // horizontal; a hand at x = 3 gives a target at x = 1003.
                    targetVec = origin.transform.position + new Vector3(1000, 0);
                    proj.animator.transform.localScale = new Vector3(3f,3f, 1f);
                }
                else
                {
                    targetVec = origin.transform.position + new Vector3(-1000, 0);
                    proj.animator.transform.localScale = new Vector3(3f, 3f, 1f);
                }
                proj.Init(ProjectileType.BLOODYTREE, origin.transform.position, targetVec, 20, 10, _damage);
                proj.Size = new Vector3(16, 10);
                // The projectile's speed over its flight follows AnimScript.bloodyTreeCurve.
                proj.SetSpeedCurve(AnimScript.bloodyTreeCurve);
            }
            GameObject obj = Prefab.LoadPrefab("Effect/SefiraBoss/GeburahProjectile/GeburahBloodyTreeShoot");
            obj.transform.SetParent(EffectLayer.currentLayer.transform);
            Vector3 effPos = origin.transform.position;
            Vector3 scaleUp = Vector3.one;
            // Facing left mirrors the effect by negating its x scale and moves it 2.5 units left
            // of the hand; facing right moves it 2.5 units right.
            if (dir == UnitDirection.LEFT)
            {
                scaleUp.x = -scaleUp.x;
                effPos.x -= 2.5f;
            }
            else
            {
                effPos.x += 2.5f;
            }
            obj.transform.position = effPos;
            obj.transform.localScale = scaleUp;
            obj.transform.localRotation = Quaternion.Euler(Vector3.zero);

            geburah.MakeSound(GeburahSoundInfo.S1_Spear);
        }
    }
}
