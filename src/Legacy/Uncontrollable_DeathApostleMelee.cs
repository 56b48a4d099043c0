/*
 * Drives a sword apostle that pursues a random nearby target. When the next hit would kill a
 * worker, OnNextAttakInvokeKill turns it into an execution: it freezes both units, marks the
 * target willDead and sets deadScenePlaying. Killing, OnHeadCut and AfterKill are the public steps
 * that pick up, kill and reset the target. Execute does nothing while deadScenePlaying is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
namespace Legacy
{
    public class Uncontrollable_DeathApostleMelee : Uncontrollable_DeathApostle
    {                 

        #region res
        public Uncontrollable_DeathApostleMelee(WorkerModel model, DeathAngel angel, int apostleNumber, Sprite hair)
        {
            this.model = model;
            this.angel = angel;
            this.apostleNumber = apostleNumber;
            this.hairSprite = hair;
            Debug.Log(model.name + "Apostle Advent (melee)");
            
        }
        #endregion
        private bool deadScenePlaying = false;

        /// <summary>
        /// After base.Init, sets 200 base max HP with a full heal and 4 base movement.
        /// </summary>
        public override void Init()
        {
            base.Init();
            model.baseMaxHp = 200;
            model.RecoverHP(model.maxHp);
            model.baseMovement = 4f;
        }

        public override void Execute()
        {
            // Unlike the charge and ranged apostles, suppression always stops Execute here,
            // whether or not an attack animation plays.
            if (isSuppressed && forcelyDie && !animScript.animator.GetBool("Suicide"))
            {
                animScript.OnRealDie();
                return;
            }

            if (isTranforming)
            {
                return;
            }
            if (isSuppressed)
            {
                return;
            }
            if (guardAngel)
            {
                // The passage null check must come before GetId is called.
                if (movable.GetPassage() != null)
                {
                    if (movable.GetPassage().GetId() != angel.model.GetMovableNode().GetPassage().GetId())
                    {
                        TeleportToAngel();
                    }
                }
            }
            List<UnitModel> near = new List<UnitModel>();

            if (deadScenePlaying)
            {
                return;
            }
            // The current target is kept as long as any unit is near, and a new one is picked only
            // when there is none. The target is cleared when nothing is near.
            if (CheckNearUnit(ref near))
            {
                if (currentAttackTarget == null&&!animTrans)
                {
                    currentAttackTarget = GetRandomNearTarget(near);
                    animScript.currentAttackTarget.text = currentAttackTarget.GetUnitName();

                    model.PursueUnconAgent(currentAttackTarget);
                }

            }
            else
            {
                currentAttackTarget = null;
            }

            if (GetCurrentCommand() == null && currentAttackTarget == null && !animTrans)
            {
                MakeMovement();
            }

        }
        public override void OnPrevDie()
        {
            base.OnPrevDie();
            Debug.Log(this.apostleNumber + " Apostle Collapsed");
        }

        // 처치
        public override void OnKillTarget()
        {
            // Agent targets are deleted permanently. The base handler is not called.
            Debug.Log(this.apostleNumber + " Melee Apostle triumphs " + currentAttackTarget.GetUnitName());
            if (currentAttackTarget is AgentModel)
            {
                OnKillAgent((AgentModel)currentAttackTarget);
            }
            currentAttackTarget = null;
        }
        //EventFunc
        public void ResetParam()
        {
            currentAttackTarget = null;
        }

        /// <summary>
        /// Hands the target's WorkerUnit to animScript.MeleePick and hides its UI and shadow.
        /// </summary>
        public void Killing() //잡고잇는 타겟 kill
        {
            if (currentAttackTarget is WorkerModel)
            {
                WorkerModel targetAgent = currentAttackTarget as WorkerModel;
                animScript.MeleePick(targetAgent.GetWorkerUnit());
                targetAgent.GetWorkerUnit().DisableUI();
                targetAgent.GetWorkerUnit().DisableShadow();
            }
        }

        public void AfterKill() //참수 Anim Event로 작동중
        {
            ResetParam();
        }

        public override bool IsNextAttackWillKillTarget()
        {//일반 공흑
            if (currentAttackTarget == null)
            {
                return false;
            }
            // Compares against the truncated damage. Target hp 8 with damage 8.7 gives 8 <= 8, so
            // the next attack is judged lethal.
            if (currentAttackTarget.hp <= (int)model.damage)
                return true;

            return false;
        }

        /// <summary>
        /// Lifts the invincibility set in OnNextAttakInvokeKill, kills the worker through OnDie,
        /// and ends the dead scene so Execute resumes.
        /// </summary>
        public void OnHeadCut()
        {
            if (currentAttackTarget is WorkerModel)
            {
                WorkerModel worker = currentAttackTarget as WorkerModel;
                string dbgstr = "<color=#111111FF>";
                dbgstr += worker.GetUnitName() + "</color>";
                Debug.Log(dbgstr);
                worker.SetInvincible(false);
                worker.OnDie();
                Debug.Log("DEAD");
            }
            deadScenePlaying = false;
            currentAttackTarget = null;
        }
        /// <summary>
        /// Returns true only for worker targets. Marking the target willDead makes CheckNearUnit
        /// skip it, and deadScenePlaying pauses Execute until OnHeadCut.
        /// </summary>
        public override bool OnNextAttakInvokeKill()
        {
            Debug.Log("시작");
            if (currentAttackTarget is WorkerModel)
            {
                animScript.ReadyMelee();
                (currentAttackTarget as WorkerModel).SetInvincible(true);
                (currentAttackTarget as WorkerModel).specialDeadScene = true;
                model.StopAction();
                (currentAttackTarget as WorkerModel).GetMovableNode().StopMoving();
                (currentAttackTarget as WorkerModel).LoseControl();
                (currentAttackTarget as WorkerModel).willDead = true;
                deadScenePlaying = true;
                return true;
            }
            return false;
        }
    }
}
