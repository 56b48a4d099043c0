/*
 * Drives an apostle that fires a laser at every nearby unit at once. With targets near and no
 * attack or delay running, ReadyAttack plays the windup and starts a 20-unit interrupt timer.
 * After CallAttack, the next Execute with targets calls AttackStart, which passes all near units
 * to the LaserScript. AttackEnd and OnKill are handed to the LaserScript as callbacks. AttackEnd
 * starts the 10-unit delay, and isAttacking clears when that delay ends. If the targets leave
 * mid-attack, the laser is shut off and the delay starts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
namespace Legacy
{
    public class Uncontrollable_DeathApostleRanged : Uncontrollable_DeathApostle
    {
        #region Rank
        private const string moduleSrc = "Agent/ApostleLaserModule";
        private const string agentAnimSrc = "Agent/Dead/ApostleRangeAgent";
        private const string agentMaskSrc = "Sprites/Agent/Head/ApostleDead";
        /// <summary>
        /// Passed to attackDelay.StartTimer in AttackEnd.
        /// </summary>
        private const float attackDelayTime = 10f;
        /// <summary>
        /// Length of the interrupt timer that ReadyAttack starts; when it ends, Execute disables
        /// the laser.
        /// </summary>
        private const float attackInterrupt = 20f;
        #endregion
        private bool isAttacking = false;
        /// <summary>
        /// Set by CallAttack; cleared when the laser fires or when targets are lost.
        /// </summary>
        private bool callAttack = false;
        private Timer attackDelay = new Timer();
        private Timer attackInterruptTimer = new Timer();
        private LaserScript laserScript = null;
        public Uncontrollable_DeathApostleRanged(WorkerModel model, DeathAngel angel, int apostleNumber, Sprite hair)
        {
            this.model = model;
            this.angel = angel;
            this.apostleNumber = apostleNumber;
            this.hairSprite = hair;
            Debug.Log(model.name + "Apostle Advent (ranged)");
        }

        public override void Init()
        {
            // base.Init must come first, because the laser module is parented to
            // animScript.transform.
            base.Init();

            // Sets 170 base max HP with a full heal and 3 base movement.
            model.baseMaxHp = 170;
            model.RecoverHP(model.maxHp);
            model.baseMovement = 3f;
            GameObject femReselinModule = Prefab.LoadPrefab(moduleSrc);
            laserScript = femReselinModule.GetComponent<LaserScript>();

            femReselinModule.transform.SetParent(animScript.transform);
            femReselinModule.transform.localScale = Vector3.one;
            femReselinModule.transform.localPosition = Vector3.zero;
            femReselinModule.transform.localRotation = Quaternion.identity;
            isAttacking = false;
            laserScript.Init(model);
            laserScript.DelegateInit(AttackEnd, OnKill);
            // The laser starts from the first child of the ranged animation object.
            laserScript.SetStartParent(animScript.ranged.transform.GetChild(0).transform);
        }
        public override void Execute()
        {
            // Shuts the laser off once the interrupt timer runs out.
            if (attackInterruptTimer.started && attackInterruptTimer.RunTimer())
            {
                Debug.Log("TimerEnd");
                laserScript.DisableLaser();
            }
            if (!isAttackAnimPlaying)
            {
                // As in the charge apostle, suppression stops Execute only when no attack
                // animation is playing.
                if (isSuppressed && forcelyDie && !animScript.animator.GetBool("Suicide"))
                {
                    animScript.OnRealDie();
                    return;
                }
                else if (isSuppressed)
                {
                    return;
                }
            }
            if (isTranforming)
            {
                return;
            }
            List<UnitModel> near = new List<UnitModel>();
            bool hasNear = false;
            // Clearing isAttacking when the delay ends allows the next ReadyAttack.
            if (attackDelay.started && attackDelay.RunTimer())
            {
                isAttacking = false;
            }
            hasNear = CheckNearUnit(ref near);
            if (hasNear)
            {
                if (!isAttacking)
                {
                    // A new windup starts only when neither an attack nor the delay is running.
                    if (!attackDelay.started)
                    {
                        ReadyAttack();
                    }
                } else if(callAttack&&!laserScript.IsEnabled())
                {
                    // Fires only after CallAttack, and only while the laser is not already on.
                    AttackStart(near);
                }
            }
            else
            {
                currentAttackTarget = null;
                // Losing all targets mid-attack starts the delay once, cancels any pending fire
                // and shuts off the laser.
                if (isAttacking)
                {
                    if (!attackDelay.started)
                    {
                        // 공격 딜레이 시작
                        attackDelay.StartTimer();
                        callAttack = false;
                        laserScript.DisableLaser();
                    }
                }
            }

            // Roams only when idle, with no target, no nearby units and no command.
            if (GetCurrentCommand() == null && currentAttackTarget == null && !hasNear && !isAttacking)
            { //명령이 없으매 공격 중이 아니며 근처에 유닛이 없을 때 이동
                MakeMovement();
            }
        }
        public override void OnPrevDie()
        {
            base.OnPrevDie();
        }

        public override void OnKillTarget()
        {
            base.OnKillTarget();
        }

        public void AttackStart(List<UnitModel> near)
        {
            // The debug text lists every name followed by a space before the laser is enabled on
            // the whole list.
            animScript.currentAttackTarget.text = string.Empty;
            foreach (var temp in near)
            {
                animScript.currentAttackTarget.text += temp.GetUnitName() + " ";
            }
            callAttack = false;
            laserScript.EnableLaser(near);

        }

        public void CallAttack()
        {
            Debug.Log("Call Attack");
            callAttack = true;
        }

        //애니 함수
        public void ReadyAttack()
        {
            // Flags the attack animation, marks the attack as started, stops movement, starts the
            // interrupt timer and plays ReadyRange.
            isAttackAnimPlaying = true;
            Debug.Log("ready attack");
            isAttacking = true;
            StopMovement();
            attackInterruptTimer.StartTimer(attackInterrupt);
            animScript.ReadyRange();
        }

        /// <summary>
        /// Ends the range animation and starts the delay; clearing isAttackAnimPlaying turns the
        /// suppression checks back on.
        /// </summary>
        public void AttackEnd()
        {
            Debug.Log("Laser End");
            animScript.EndRange();
            attackDelay.StartTimer(attackDelayTime);
            isAttackAnimPlaying = false;
        }

        /// <summary>
        /// A killed agent is deleted permanently. Any killed worker is stopped and loses control.
        /// </summary>
        public void OnKill(UnitModel unit)
        {
            Debug.Log("kill + " + unit.GetUnitName());
            if (unit is WorkerModel)
            {
                if (unit is AgentModel)
                {
                    DeathAngel.DeletePermanetly(unit as AgentModel);
                }
                WorkerModel worker = unit as WorkerModel;
                worker.StopAction();
                worker.LoseControl();
            }
        }
    }
}
