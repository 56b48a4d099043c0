/*
 * Runs a ranged apostle that walks the passages and stops when a non-panicking worker comes within
 * 10 units. It then faces that worker and charges for 4 seconds. After the charge the beam stays
 * on for up to 5 seconds, re-aimed every tick at the nearest worker in front of it, and it ends
 * early once nobody is in front and in range. Execution drives this each tick through two timers.
 * The paired animation script turns the laser on and plays the charge and beam stages.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WhiteNightSpace
{
    public class WandApostle : DeathAngelApostle
    {
        /// <summary>
        /// Seconds of charging before the beam starts; these settings are static, so every instance
        /// shares them.
        /// </summary>
        private static float _castingTime = 4;
        private static float _durationTime = 5;

        private static float _senseRange = 10;

        /// <summary>
        /// One shared damage object, applied to the single nearest target each time GiveDamage
        /// runs.
        /// </summary>
        private static DamageInfo _tickDamage = new DamageInfo(RwbpType.W, 40);
        
        private Timer _attackCastingTimer = new Timer();
        private Timer _attackDurationTimer = new Timer();

        /// <summary>
        /// Null if the animation script is not a WandApostleAnim, so Laser and every WandAnim call
        /// depend on that pairing.
        /// </summary>
        private WandApostleAnim WandAnim => AnimScript as WandApostleAnim;
        public ApostleLaser Laser => WandAnim.laser;

        public WandApostle(){}

        public override void OnInit()
        {
            base.OnInit();
            CurrentAttackDelay = 5f;
            Model.SetDefenseId("3");
        }

        public void OnStartAttack(UnitModel target)
        {
            Model.ClearCommand();
            // Setting ATTACK makes Execution return at its switch, so the apostle stands still
            // while charging and firing.
            State = ApostleState.ATTACK;
            LookAt(target);
            // Execution ends this 4-second charge and then starts the beam timer.
            _attackCastingTimer.StartTimer(_castingTime);
            AnimScript.OnStartAttack(0);
        }

        public override void GiveDamage()
        {
            
            UnitModel attackTarget;
            // Direction-aware search: only the nearest worker within 10 units on the side the
            // apostle faces takes the 40 W damage, and nobody in front means no damage.
            List<UnitModel> atkTargets = GetRangedTarget(GetNearTargets(), _senseRange, out attackTarget, true);

            if (attackTarget != null)
            {
                attackTarget.TakeDamage(_tickDamage);
            }
        }

        public override void Escape()
        {
            base.Escape();
        }

        public override void OnAttackEnd()
        {
            Laser.SetActive(false);
            base.OnAttackEnd();
        }

        public override void ClearParams()
        {
            _attackCastingTimer.StopTimer();
            _attackDurationTimer.StopTimer();
        }

        public override void Execution()
        {
            // While invincible nothing runs this tick, not even the attack delay timer.
            if (IsInvincible) return;

            if (IsSuprressed)
            {
                // While suppressed, the only action is to cancel any walk in progress.
                if (movable.IsMoving())
                    Model.ClearCommand();
                return;
            }
            // time controll:
            if (AttackDelayTimer.started)
                AttackDelayTimer.RunTimer();

            //moves to passage:
            if (currentPassage == null)
            {
                // Off a passage it keeps walking until it reaches one, staying IDLE, and no attack
                // can start there.
                if (!movable.IsMoving())
                {
                    MakeMovement();
                    State = ApostleState.IDLE;
                }
                return;
            }

            if (!CanExecute)
                return;

            // On the tick the charge finishes, the animation switches to the beam stage and the
            // 5-second beam starts.
            if (_attackCastingTimer.RunTimer())
            {
                WandAnim.OnCastingEnd();
                _attackDurationTimer.StartTimer(_durationTime);
            }
            
            if (_attackDurationTimer.started)
            {
                UnitModel attackTarget;
                // Targets are re-evaluated every tick, so the beam follows whoever is nearest in
                // front.
                List<UnitModel> atkTargets = GetRangedTarget(GetNearTargets(), _senseRange, out attackTarget, true);
                
                // The beam ends when its 5 seconds pass, or as soon as no target is in front
                // within range, for example when the worker walks behind the apostle.
                if (_attackDurationTimer.RunTimer() || atkTargets.Count == 0)
                {
                    _attackDurationTimer.StopTimer();
                    WandAnim.OnAttackDurationEnd();
                    Laser.ClearTarget();
                    Laser.SetActive(false);
                    
                }
                else
                {
                    Laser.SetTarget(attackTarget);
                }
            }
            
            Model.CheckNearWorkerEncounting();

            // Only IDLE continues past this point; ATTACK and every other state return here.
            switch (State)
            {
                case ApostleState.IDLE:
                    UnitModel target;
                    // Unlike the beam, starting an attack ignores facing: a worker behind still
                    // triggers it, and LookAt turns the apostle around.
                    List<UnitModel> targets = GetRangedTarget(GetNearTargets(), _senseRange, out target, false);

                    // With no target, it waits in place while the attack delay runs, unless
                    // MoveOnAttackDelay allows walking.
                    if (targets.Count > 0)
                    {
                        OnStartAttack(target);
                        return;
                    }
                    else if (!MoveOnAttackDelay && AttackDelayTimer.started)
                        return;
                    break;
                default:
                    return;
            }

            if (!movable.IsMoving())
            {
                MakeMovement();
                return;
            }

            // Reached only while walking, so a laser left visible is hidden once the apostle moves
            // on.
            if (Laser.gameObject.activeInHierarchy)
            {
                Laser.SetActive(false);
            }
        }

        public override void OnDeathAngelSuppressed()
        {
            base.OnDeathAngelSuppressed();
            Laser.SetActive(false);
        }

        public override void OnPrevSupressed()
        {
            Laser.SetActive(false);
            // Stops both timers and the beam animation and marks DEAD before the base handler
            // runs.
            _attackCastingTimer.StopTimer();
            _attackDurationTimer.StopTimer();
            WandAnim.OnAttackDurationEnd();
            State = ApostleState.DEAD;
            base.OnPrevSupressed();
        }

        /// <summary>
        /// Returns every worker in range except panicking ones; when careDirectoin is true, those
        /// behind are dropped too, and nearest gets the closest unit or null. Example: at x=0
        /// facing right, units at x=-3 and x=6 give only the x=6 unit with careDirectoin true, but
        /// both with nearest x=-3 when it is false.
        /// </summary>
        public override List<UnitModel> GetRangedTarget(List<UnitModel> list, float range, out UnitModel nearest, bool careDirectoin = false)
        {
            List<UnitModel> units = new List<UnitModel>();
            nearest = null;
            float minDist = float.MaxValue;
            float myX = movable.GetCurrentViewPosition().x;

            var myDir = movable.GetDirection();

            
            foreach (UnitModel u in list)
            {
                if (u is WorkerModel && (u as WorkerModel).IsPanic())
                {
                    continue;
                }

                float tempDist = GetDist(u);
                
                if (careDirectoin)
                {
                    var targetX = u.GetCurrentViewPosition().x;
                    // A unit at exactly the same x passes in either direction.
                    if (myDir == UnitDirection.RIGHT)
                    {
                        if (myX > targetX)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (myX < targetX)
                        {
                            continue;
                        }
                    }
                }
                
                // The range test uses GetDist and comes after the direction test, not the x gap
                // alone.
                if (tempDist > range)
                {
                    continue;
                }

                
                if (minDist > tempDist)
                {
                    minDist = tempDist;
                    nearest = u;
                }

                units.Add(u);
            }

            return units;
        }
    }
}
