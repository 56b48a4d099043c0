/*
 * Runs the scythe apostle each frame through Execution. When idle and off its attack delay, it
 * finds units within attackRange and either starts a basic swing (type 1 or 2) or casts an instant
 * kill (type 3). The cast needs nearby workers, an idle instant-kill timer and a 30% roll. During
 * the cast, animation events open a window in which Execution grabs a worker within 3 units
 * through OnStartInstantKill. The damage event lands in GiveDamage, which hits everything in range
 * for swings or kills the held worker, and OnAttackEnd restarts the delay timers and clears the
 * attack state.
 */
using UnityEngine;
using System.Collections.Generic;

namespace WhiteNightSpace
{
    public class ScytheApostle : DeathAngelApostle
    {
        /// <summary>
        /// Reach used both for choosing targets in Execution and for collecting everyone hit in
        /// GiveDamage.
        /// </summary>
        static float attackRange = 5f;

        /// <summary>
        /// Compared with Random.value, so roughly 30% of eligible attack decisions turn into an
        /// instant kill cast.
        /// </summary>
        static float _instantKillProb = 0.3f;

        /// <summary>
        /// Swing damage by attack type: normal apostles deal R damage (150 and 180), guardians P
        /// damage with higher amounts (170 and 200).
        /// </summary>
        static DamageInfo _defaultAttack_1 = new DamageInfo(RwbpType.R, 150);
        static DamageInfo _defaultAttack_2 = new DamageInfo(RwbpType.R, 180);

        static DamageInfo _defaultAttack_1_guard = new DamageInfo(RwbpType.P, 170);
        static DamageInfo _defaultAttack_2_guard = new DamageInfo(RwbpType.P, 200);

        ScytheApostleAnim ScytheAnim { get { return AnimScript as ScytheApostleAnim; } }

        public override void OnInit()
        {
            base.OnInit();
            // Three seconds before guardian scaling; OnAttackEnd multiplies it by
            // GuardianSpeedFactorInv for guardians.
            CurrentAttackDelay = 3f;

            _checkCurrentInstantKill = false;
        }

        public void OnStartAttack(UnitModel target)
        {
            Model.ClearCommand();
            State = ApostleState.ATTACK;

            LookAt(target);

            // Unity's integer Random.Range excludes the upper bound, so this picks swing 1 or 2;
            // type 3 is kept for the instant kill.
            _attackType = Random.Range(1, 3);
            AnimScript.OnStartAttack(_attackType); // + sound //OnCalled
        }

        /// <summary>
        /// Starts the type-3 animation with no victim yet; the worker is chosen later, once
        /// animation event 3010 turns on _checkCurrentInstantKill.
        /// </summary>
        public void CastInstantKill()
        {
            Model.ClearCommand();
            State = ApostleState.ATTACK;
            _attackType = 3;

            AnimScript.OnStartAttack(_attackType); // + sound //OnCalled
        }

        /// <summary>
        /// Open only between animation events 3010 and 3011, or until a worker is grabbed;
        /// Execution searches for a victim only while it is true.
        /// </summary>
        bool _checkCurrentInstantKill = false;
        public void CheckInstantKill(bool state)
        {
            _checkCurrentInstantKill = state;
        }

        /// <summary>
        /// Grabs the worker for the execution. The worker loses control first so it cannot act
        /// while its animator is swapped.
        /// </summary>
        public void OnStartInstantKill(WorkerModel target) // 붙잡아둠
        {
            // anim
            ScytheAnim.OnSuccessPick();
            // worker
            target.LoseControl();
            _currentInstantKillTarget = target;
            // If the dead-animator swap fails, the worker regains control and the target stays
            // null, so event 3012 (OnCheckInstantState) ends the attack without an execution.
            if (!ChangeWorkerAnimatorAsDead(ApostleType.SCYTHE, _currentInstantKillTarget))
            {
                _currentInstantKillTarget = null;
                target.GetControl();
                return;
            }

            WorkerUnit w = _currentInstantKillTarget.GetWorkerUnit(); // unit
            w.blockMoving = true;

            // The held worker is placed 2.3 units times the apostle's scale in front of it on the
            // side it faces, keeping the worker's own y and z; e.g. facing right from x = 10 at
            // scale 1, the worker goes to x = 12.3.
            float correction = 2.3f;

            Vector3 workerPos = _currentInstantKillTarget.GetCurrentViewPosition();
            Vector3 myPos = movable.GetCurrentViewPosition();
            UnitDirection dir = movable.GetDirection();

            Vector3 correctPos = new Vector3(workerPos.x, workerPos.y, workerPos.z);

            float scale = movable.currentScale;
            if (dir == UnitDirection.RIGHT)
            {
                correctPos.x = myPos.x + correction * scale;
            }
            else
            {
                correctPos.x = myPos.x - correction * scale;
            }
            w.transform.position = correctPos;

            // The worker plays its die animation and its symbol is hidden while held; the real Die
            // call happens only in GiveDamage.
            w.animChanger.GetComponent<Animator>().SetTrigger("Die");
            if (w.spriteSetter.SymbolRenderer != null)
            {
                w.spriteSetter.SymbolRenderer.enabled = false;
            }

            //찍기  준비
            GameObject executionReady = Prefab.LoadPrefab("Effect/Creature/DeathAngel/ScytheCast");

            Vector3 effectPos = correctPos;

            effectPos.y += 2.2f * scale;

            executionReady.transform.SetParent(EffectLayer.currentLayer.transform);
            executionReady.transform.localPosition = effectPos;
            executionReady.transform.localScale = Vector3.one * scale;
        }

        /// <summary>
        /// For swings every unit returned within attackRange takes the chosen damage. For type 3
        /// only the worker held by OnStartInstantKill dies, with no damage roll, and nothing
        /// happens if no worker was grabbed.
        /// </summary>
        public override void GiveDamage()
        { // Attack
            if (_attackType != 3)
            {
                UnitModel target = null;
                DamageInfo _attack = null;
                if (_attackType == 1)
                    _attack = statType != ApostleStatType.GUARDIAN ? _defaultAttack_1 : _defaultAttack_1_guard;
                else
                    _attack = statType != ApostleStatType.GUARDIAN ? _defaultAttack_2 : _defaultAttack_2_guard;

                List<UnitModel> list = GetRangedTarget(GetNearTargets(), attackRange, out target, true);

                foreach (UnitModel m in list)
                {
                    m.TakeDamage(_attack); // damage 는 TakeDamage에 들어가야됩니다 
                }
            }
            else
            {
                if (_currentInstantKillTarget != null)
                {
                    _currentInstantKillTarget.Die();

                    GameObject c = Prefab.LoadPrefab("Effect/Creature/DeathAngel/ScytheExecution");
                    c.transform.SetParent(EffectLayer.currentLayer.transform);

                    Vector3 pos = _currentInstantKillTarget.GetWorkerUnit().transform.position;
                    float scale = _currentInstantKillTarget.GetMovableNode().currentScale;
                    pos.y += 2.2f * scale;

                    c.transform.localPosition = pos;
                    c.transform.localScale = Vector3.one * scale;
                    c.transform.localRotation = Quaternion.Euler(Vector3.zero);
                }
            }   

        }

        /// <summary>
        /// 0 means no attack is running; OnAttackEnd sets it back to 0.
        /// </summary>
        int _attackType = 0; // 1, 2 : basic 3 : special

        public void OnCastInstantKill()
        { // Casting
            if (_currentInstantKillTarget != null)
            {
                Animator anim = _currentInstantKillTarget.GetWorkerUnit().animChanger.GetComponent<Animator>();
            }
        }

        /// <summary>
        /// Called from animation event 3012: if no worker was grabbed by then, the instant kill
        /// ends at once instead of waiting for an execution.
        /// </summary>
        public void OnCheckInstantState()
        { // OnCalled
            if (_currentInstantKillTarget == null)
            {
                OnAttackEnd();
            }
        }

        /// <summary>
        /// Guardians multiply both delays by GuardianSpeedFactorInv. The attack delay restarts only
        /// when CurrentAttackDelay is positive, and the instant-kill timer only after a type-3
        /// attack, with 30 to 40 seconds before scaling. Then the InstantKill animator flag, held
        /// target and attack type are cleared.
        /// </summary>
        public override void OnAttackEnd()
        { // Attack End
            float scale = 1f;

            if (statType == ApostleStatType.GUARDIAN)
            {
                // 속도 2배
                scale = GuardianSpeedFactorInv;
            }

            State = ApostleState.IDLE;
            if (CurrentAttackDelay > 0f)
                AttackDelayTimer.StartTimer(CurrentAttackDelay * scale);

            base.OnAttackEnd();

            if (_attackType == 3)
                _instantKillTimer.StartTimer(_instantKillFreq.GetRandomFloat() * scale);

            ScytheAnim.ResetInstantKill();
            _currentInstantKillTarget = null;
            _attackType = 0;
        }

        /// <summary>
        /// Random range, in seconds, between instant kills; while _instantKillTimer runs Execution
        /// will not cast another.
        /// </summary>
        MinMax _instantKillFreq = new MinMax(30f, 40f);
        Timer _instantKillTimer = new Timer();

        WorkerModel _currentInstantKillTarget = null;

        /// <summary>
        /// Invincible or suppressed apostles stop here, and suppressed ones also drop any move
        /// command. The attack delay timer runs before the passage and CanExecute checks, and an
        /// apostle with no passage only wanders and is set idle.
        /// </summary>
        public override void Execution()
        { // over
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

            // The instant-kill timer advances only while the apostle can act inside a passage.
            _instantKillTimer.RunTimer();

            List<WorkerModel> workers = Model.CheckNearWorkerEncounting();

            if (State == ApostleState.IDLE)
            {
                // Guardians stay with the angel: while in a different passage from it they only
                // move and never attack.
                if(statType == ApostleStatType.GUARDIAN)
                {
                    if(currentPassage != Angel.currentPassage)
                    {
                        if(!movable.IsMoving())
                        {
                            MakeMovement();
                        }
                        return;
                    }
                }

                if (!AttackDelayTimer.started && currentPassage != null)
                {
                    UnitModel main = null;
                    List<UnitModel> list = GetRangedTarget(GetNearTargets(), attackRange, out main);

                    if (list.Count > 0)
                    {
                        // The instant kill needs a nearby worker, an idle instant-kill timer and a
                        // roll at or under 0.3; the victim-facing worker is chosen at random from
                        // the encountered workers.
                        if(workers.Count > 0
                            && !_instantKillTimer.started
                            && UnityEngine.Random.value <= _instantKillProb)
                        {
                            WorkerModel worker = workers[UnityEngine.Random.Range(0, workers.Count)];
                            LookAt(worker);

                            CastInstantKill();
                            return;
                        }
                        OnStartAttack(main);
                        return;
                    }
                    else if (!MoveOnAttackDelay && AttackDelayTimer.started)
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }

                // Reached when nothing is in range, so the apostle keeps walking.
                if (!movable.IsMoving())
                {
                    MakeMovement();
                }
            }
            else if (_checkCurrentInstantKill)
            { // Processing : Instant Kill
                UnitModel main = null;

                List<UnitModel> list = new List<UnitModel>(workers.ToArray());

                GetRangedTarget(list, 3f, out main, true);

                if (main != null)
                {
                    OnStartInstantKill(main as WorkerModel);
                    _checkCurrentInstantKill = false;
                }
            }
        }

        /// <summary>
        /// The grab state is cleared before the base suppression runs and the instant-kill timer is
        /// stopped after it.
        /// </summary>
        public override void OnPrevSupressed()
        {
            _currentInstantKillTarget = null;
            _checkCurrentInstantKill = false;
            base.OnPrevSupressed();
            _instantKillTimer.StopTimer();
        }

        /// <summary>
        /// Drops the held worker and stops the instant-kill timer without touching the cast window.
        /// </summary>
        public override void ClearParams()
        {
            _currentInstantKillTarget = null;
            _instantKillTimer.StopTimer();
        }

        /// <summary>
        /// Resurrection starts the instant-kill timer, so a revived apostle waits 30 to 40 seconds
        /// (scaled for guardians) before it can cast again.
        /// </summary>
        public override void Resurrect()
        {
            _currentInstantKillTarget = null;
            _checkCurrentInstantKill = false;
            
            base.Resurrect();

            float scale = 1f;

            if (statType == ApostleStatType.GUARDIAN)
            {
                // 속도 2배
                scale = GuardianSpeedFactorInv;
            }
            _instantKillTimer.StartTimer(_instantKillFreq.GetRandomFloat() * scale);
        }

        public override void Escape()
        {
            _currentInstantKillTarget = null;
            _checkCurrentInstantKill = false;
            base.Escape();
        }
    }
}
