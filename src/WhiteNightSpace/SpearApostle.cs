/*
 * Runs the spear apostle's charge attack from Execution. When idle and off delay, it faces the
 * farthest unit within 30 units and starts an attack toward the passage end it faces, setting
 * speed 50 and starting a 3-second cast timer. When that timer fires the animation gets
 * CastingEnd, and the animator's damage event reaches GiveDamage, which starts the move to the end
 * node. While moving, GiveNearDamage hits each unit within 1 unit once per charge. Arrival calls
 * OnArrived, which starts the 5.5-second delay that ends with the AttackEnd trigger, and
 * OnAttackEnd resets speed with SetSpeed(-1f).
 */
using UnityEngine;
using System.Collections.Generic;

namespace WhiteNightSpace
{
    public class SpearApostle : DeathAngelApostle
    {
        // pull : Knockback
        private const float _speedValue = 50f;

        /// <summary>
        /// Seconds from attack start until Execution calls OnCastingEnd.
        /// </summary>
        static float _castingTime = 3f; // 캐스팅 (붙잡기)
        /// <summary>
        /// Seconds after arrival before the AttackEnd trigger fires.
        /// </summary>
        static float _attackAfterDelay = 5.5f; // 창 질러 뻗기

        static DamageInfo _spearDamage = new DamageInfo(RwbpType.B, 250);

        private const float _senseRange = 30f;

        MapNode _currentDestNode;

        private const float _endFix = 2f; // 마지막 위치가 자신 일반 공격 범위에 들어오도록

        /// <summary>
        /// These two flags pick Execution's branch while State is not IDLE: charging deals damage,
        /// arrived stops any leftover movement.
        /// </summary>
        bool _isArrived = false;
        bool _isAttacking = false;

        Timer _attackCastingTimer = new Timer();
        Timer _attackDelayTimer = new Timer();

        /// <summary>
        /// Units already hit in the current charge; cleared at each attack start and end so a unit
        /// is hit at most once per charge.
        /// </summary>
        List<UnitModel> _damageGived = new List<UnitModel>();

        WorkerModel _currentPickTarget = null;

        public override void OnInit()
        {
            base.OnInit();
            CurrentAttackDelay = 8f;
            // Lets the apostle move during its attack delay, so Execution's IDLE path falls
            // through to MakeMovement instead of waiting.
            MoveOnAttackDelay = true;

            Model.SetDefenseId("4");
        }

        public SpearAposlteAnim SpearApostleAnim { get { return AnimScript as SpearAposlteAnim; } }

        /// <summary>
        /// Speed is raised before the move is issued, so the whole charge runs at _speedValue; the
        /// hit list and pick target are reset so each charge starts clean.
        /// </summary>
        public void OnStartAttack(UnitModel target, MapNode destNode)
        {
            State = ApostleState.ATTACK;
            Model.ClearCommand();
            Model.SetSpeed(_speedValue);
            _attackCastingTimer.StartTimer(_castingTime);

            _currentDestNode = destNode;
            _isArrived = false;

            LookAt(target);

            _damageGived.Clear();

            _currentPickTarget = null;

            //돌진
            AnimScript.OnStartAttack(); /// + sound //OnCalled
        }

        /// <summary>
        /// The arrival callback is attached only if MoveToNode produced a MoveCreatureCommand;
        /// _isAttacking is set regardless, which makes Execution call GiveNearDamage every frame of
        /// the charge.
        /// </summary>
        public void StartMove()
        {
            Model.MoveToNode(_currentDestNode);
            CreatureCommand moveC = Model.GetCurrentCommand();
            if (moveC is MoveCreatureCommand)
            {
                (moveC as MoveCreatureCommand).SetEndCommand(OnArrived);
            }
            _isAttacking = true;
        }

        public override void OnPrevSupressed()
        {
            _attackCastingTimer.StopTimer();
            _attackDelayTimer.StopTimer();
            Model.SetSpeed(-1f);
            _damageGived.Clear();

            _currentPickTarget = null;

            base.OnPrevSupressed();
        }

        public override void ClearParams()
        {
            _attackCastingTimer.StopTimer();
            _attackDelayTimer.StopTimer();
            Model.SetSpeed(-1f);
            _damageGived.Clear();
            _isAttacking = false;
            _isArrived = false;

            _currentPickTarget = null;
        }

        public override void GiveDamage()
        { // AttackCastingEnd
            // 캐스팅 끝나면 창 꽂고 돌진
            StartMove();
        }

        public override void OnAttackEnd()
        { // AttackEnd
            base.OnAttackEnd();
            Model.SetSpeed(-1f);
            _damageGived.Clear();
        }

        /// <summary>
        /// Counts as arrival only if the apostle stands on the destination node; otherwise the
        /// flags stay as they are and Execution keeps its current branch.
        /// </summary>
        public void OnArrived()
        { // 찌르기
            if(_currentDestNode != null)
            {
                if(movable.currentNode == _currentDestNode)
                {
                    _isArrived = true;
                    Model.SetSpeed(-1f);
                    _isAttacking = false;

                    SpearApostleAnim.OnArrived();
                }
            }
        }

        public void StartAttackAfterDelay()
        { // 이속 원래대로
            _attackDelayTimer.StartTimer(_attackAfterDelay);
        }

        /// <summary>
        /// The attack delay timer runs first, then the cast timer (firing OnCastingEnd) and the
        /// after-attack delay (firing OnAttackDelayEnd). Those last two advance only inside a
        /// passage while CanExecute holds.
        /// </summary>
        public override void Execution() // update
        {
            if (IsInvincible)
                return;

            if (IsSuprressed)
            {
                if (movable.IsMoving())
                {
                    Model.ClearCommand();
                }
                return;
            }

            if (AttackDelayTimer.started)
                AttackDelayTimer.RunTimer();

            if(currentPassage == null)
            {
                if(!movable.IsMoving())
                {
                    MakeMovement();
                    State = ApostleState.IDLE;
                }

                return;
            }

            if (!CanExecute)
                return;

            if (_attackCastingTimer.RunTimer()) // OnCastingEnd
            {
                SpearApostleAnim.OnCastingEnd();
            }

            if (_attackDelayTimer.started && _attackDelayTimer.RunTimer())
            { // OnAttackDelayEnd
                SpearApostleAnim.OnAttackDelayEnd();
            }

            List<WorkerModel> workers = Model.CheckNearWorkerEncounting();

            if(State == ApostleState.IDLE)
            {
                if (!AttackDelayTimer.started && currentPassage != null)
                {
                    UnitModel main = null;
                    // Every unit within _senseRange counts and main is the farthest; the charge
                    // heads for the passage end the apostle faces rather than the target itself.
                    List<UnitModel> list = GetFarTarget(GetNearTargets(), _senseRange, out main);

                    if (list.Count > 0)
                    {
                        LookAt(main);
                        MapNode endNode = GetCurrentEndNode();
                        OnStartAttack(main, endNode);
                        return;
                    }
                }
                else if (!MoveOnAttackDelay && AttackDelayTimer.started)
                {
                    return;
                }
            }
            else
            { // 돌진 끝나면
                if(_isAttacking)
                {
                    GiveNearDamage();
                }
                else if(_isArrived)
                {
                    if (movable.IsMoving())
                    {
                        Model.ClearCommand();
                        movable.StopMoving();
                    }
                }
                else if(!_isAttacking && movable.IsMoving())
                {
                    Model.ClearCommand();
                }

                return;
            }

            if (!movable.IsMoving())
            {
                MakeMovement();
            }
        }

        /// <summary>
        /// Keeps units no farther than range by GetDist and tracks the largest distance, starting
        /// at -1 so the first kept unit becomes farest. With careDirectoin, units behind the facing
        /// direction by view x are skipped; e.g. facing right from x = 5, a unit at x = 3 is
        /// dropped. Nothing qualifying gives an empty list and a null farest.
        /// </summary>
        public List<UnitModel> GetFarTarget(List<UnitModel> list, float range, out UnitModel farest, bool careDirectoin = false)
        {
            List<UnitModel> ret = new List<UnitModel>();
            farest = null;
            float dist = -1;

            float startX;
            Vector3 start = movable.GetCurrentViewPosition();
            startX = start.x;

            UnitDirection dir = movable.GetDirection();
            foreach (UnitModel m in list)
            {
                float currentDist = GetDist(m);

                if(careDirectoin)
                {
                    float targetX = m.GetCurrentViewPosition().x;
                    if (dir == UnitDirection.RIGHT)
                    {
                        if(startX > targetX)
                            continue;
                    }
                    else
                    {
                        if(startX < targetX)
                            continue;
                    }
                }

                if (currentDist > range)
                    continue;

                if (dist < currentDist)
                {
                    dist = currentDist;
                    farest = m;
                }
                ret.Add(m);

            }

            return ret;
        }

        /// <summary>
        /// Picks the passage's right or left node by facing; currentPassage must be non-null, which
        /// Execution checks before calling.
        /// </summary>
        public MapNode GetCurrentEndNode()
        {
            UnitDirection dir = movable.GetDirection();
            MapNode node = dir == UnitDirection.RIGHT ? currentPassage.GetRight() : currentPassage.GetLeft();
            return node;
        }

        /// <summary>
        /// Each call hits units within 1 unit not yet in _damageGived with B damage 250, credited
        /// to this model. A worker left dead is hidden and replaced by a directional gut burst of 3
        /// to 8 particles, since integer Random.Range excludes 9. A slash effect appears one scale
        /// unit above it, mirrored on x when facing left.
        /// </summary>
        private void GiveNearDamage()
        {
            UnitModel dumTayo = null;
            List<UnitModel> list = GetRangedTarget(GetNearTargets(), 1f, out dumTayo, true);

            UnitDirection dir = movable.GetDirection();

            foreach (UnitModel m in list)
            {
                if (_damageGived.Contains(m))
                    continue;

                _damageGived.Add(m);

                bool mWasWorker = m is WorkerModel;
                m.TakeDamage(this.Model, _spearDamage);

                if (mWasWorker)
                { // Shoot the worker
                    WorkerModel dead = m as WorkerModel;
                    if (dead.IsDead())
                    {
                        dead.GetWorkerUnit().gameObject.SetActive(false);

                        ExplodeGutEffect ef = null;
                        if (ExplodeGutManager.instance.MakeEffects(dead.GetWorkerUnit().gameObject.transform.position, ref ef))
                        {
                            ef.particleCount = Random.Range(3, 9);
                            ef.ground = dead.GetMovableNode().GetCurrentViewPosition().y;
                            float _min, _max;
                            _min = _max = 0f;
                            ef.SetEffectSize(1.0f);
                            ef.Shoot(ExplodeGutEffect.Directional.DIRECTION, dir);
                            ef.particleController.gameObject.SetActive(false);

                            if (dead.GetMovableNode().GetPassage() != null)
                            {
                                dead.GetMovableNode().GetPassage().GetVerticalRange(ref _min, ref _max);
                                ef.SetCurrentPassage(dead.GetMovableNode().GetPassage());
                            }
                        }

                        float scale = movable.currentScale;

                        GameObject g = Prefab.LoadPrefab("Effect/Creature/DeathAngel/Spear_Slash");
                        Vector3 pos = dead.GetCurrentViewPosition();

                        g.transform.SetParent(EffectLayer.currentLayer.transform);
                        pos.y += 1f * scale;
                        g.transform.position = pos;
                        g.transform.localRotation = Quaternion.Euler(Vector3.zero);

                        Vector3 size = Vector3.one * scale;
                        if (dir == UnitDirection.LEFT)
                        {
                            size.x *= -1f;
                        }
                        g.transform.localScale = size;
                    }
                }
            }

            // The lance sound plays on any call that found units, including already-hit ones; the
            // suffix is 1 or 2.
            if (list.Count > 0)
                MakeSound("creature/WhiteNight/Lucifer_Apostle_lanceOut" + UnityEngine.Random.Range(1, 3));
        }

        /// <summary>
        /// Locks the worker's movement and rotation so the animation's Update can pin it to PickPos
        /// without fighting it.
        /// </summary>
        public void PickWorker(WorkerModel worker)
        {
            _currentPickTarget = worker;
            WorkerUnit w = _currentPickTarget.GetWorkerUnit();
            w.blockMoving = true;
            w.blockRotation = true;

            SpearApostleAnim.SetCurrentPick(w);
        }

        /// <summary>
        /// Speed is reset before every normal move so the charge speed never carries into walking.
        /// </summary>
        public override void MakeMovement()
        {
            Model.SetSpeed(-1f);
            base.MakeMovement();
        }

        public override void Escape()
        {
            base.Escape();
        }
    }
}
