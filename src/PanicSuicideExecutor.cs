/*
 * Drives a panicking agent that damages nearby workers and then kills itself after a random delay.
 * Init switches the worker to the panic animator, hooks its animation events and starts the
 * countdown. Execute runs each tick and calls ExecuteSuicide when the timer expires.
 * _suicideExecuted records whether the death came from the suicide, and OnDie uses it to decide
 * whether to restore the animator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PanicSuicideExecutor: PanicAction
{
    private AgentModel actor;
    public const int suicideWDmg = 20;
    /// <summary>
    /// Countdown length drawn in Init. The integer overload of Random.Range excludes its upper
    /// bound, so the value is 30 to 59.
    /// </summary>
    private int _suicideCooltime = 0;
    /// <summary>
    /// Set just before actor.Die(). OnDie reads it to tell a suicide death from any other death.
    /// </summary>
    private bool _suicideExecuted = false;

    private Timer _suicideTimer = new Timer();

    public PanicSuicideExecutor(AgentModel target)
    {
        actor = target;
    }

    public override void Init()
    {
        _suicideExecuted = false;
        actor.GetWorkerUnit().animChanger.ChangeAnimator(WorkerSpine.AnimatorName.AgentPanic, true);
        actor.workerAnimator.SetInteger("PanicType", 1);
        // Routes the worker's animation events to OnAgentAnimEvent, where event 101 plays the
        // suicide sound.
        actor.GetWorkerUnit().animEventHandler.SetAnimEvent(OnAgentAnimEvent);
        _suicideCooltime = UnityEngine.Random.Range(30, 60);
        AngelaConversation.instance.MakeDefaultMessage(AngelaMessageState.C, true, false, actor);
        _suicideTimer.StartTimer(_suicideCooltime);
        actor.StopAction();
        actor.GetUnit().spriteSetter.SetPanicShadow(true, RwbpType.W);
    }

    public override void OnDie()
    {
        // Only a death by other means restores the default animator. After the suicide the panic
        // animator stays on.
        if (!_suicideExecuted)
        {
            actor.GetWorkerUnit().animChanger.ChangeAnimator();
        }
    }

    public override void PanicEnd()
    {
        actor.GetWorkerUnit().animChanger.ChangeAnimator();
    }

    public void OnAgentAnimEvent(int i)
    {
        if(i == 101)
        {
            SoundEffectPlayer.PlayOnce("Agent/Panic/Panic_Suicide", actor.GetCurrentViewPosition());
        }
    }

    public override void Execute()
    {
        // In tutorial mode the timer is never advanced, so the suicide never happens.
        if(GlobalGameManager.instance.gameMode == GameMode.TUTORIAL)
        {
            return;
        }
        if (_suicideTimer.RunTimer())
        {
            ExecuteSuicide();
            // Rearms the timer with 5, so if Execute keeps being called, another burst waits at
            // least that long.
            _suicideTimer.StartTimer(5);
        }
    }

    private void ExecuteSuicide()
    {
        // Targets come from two sources. The first is workers in the actor's passage who belong to
        // another Sefira. The second is every attack-targetable agent and officer of the actor's
        // own Sefira, wherever they stand.
        List<WorkerModel> attackTarget = new List<WorkerModel>();
        PassageObjectModel passage = actor.GetMovableNode().GetPassage();
        if (passage != null)
        {
            foreach (MovableObjectNode node in passage.GetEnteredTargets())
            {
                UnitModel unit = node.GetUnit();
                if (unit == actor) continue;
                WorkerModel worker = unit as WorkerModel;
                if (worker != null)
                {
                    if (worker.currentSefiraEnum != actor.currentSefiraEnum)
                    {
                        attackTarget.Add(worker);
                    }
                }
            }
        }
        {

            Sefira sefira = SefiraManager.instance.GetSefira(actor.currentSefiraEnum);
            if (sefira != null)
            {
                foreach (AgentModel unit in sefira.agentList)
                {
                    if (unit == actor) continue;
                    if(unit.IsAttackTargetable())
                    {
                        attackTarget.Add(unit);
                    }
                }
                foreach (OfficerModel unit in sefira.officerList)
                {
                    if (unit.IsAttackTargetable())
                    {
                        attackTarget.Add(unit);
                    }
                }
            }
            foreach (WorkerModel worker in attackTarget)
            {
                // Damage scales with the actor's level. At level 3 the base is 20 * 3 = 60, which
                // is then multiplied by the level-versus-risk factor for that worker, so a factor
                // of 1.5 gives 90 white damage.
                float dmg = suicideWDmg * actor.level * UnitModel.GetDmgMultiplierByEgoLevel(actor.level, worker.GetRiskLevel());
                worker.TakeDamage(new DamageInfo(RwbpType.W, dmg));
            }



            Debug.Log("kill self");
            actor.CancelWeapon();
            // The weapon is cancelled and the dead type set before Die, so the death is recorded
            // as a panic suicide.
            actor.SetDeadType(DeadType.PANIC_SUICIDE);
            _suicideExecuted = true;
            actor.Die();
        }
    }
}
