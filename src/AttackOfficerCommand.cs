/*
 * Makes an officer attack a unit until there is no longer a reason to fight it. On init the
 * officer is put into attack state and its weapon is readied; on destroy the state goes back to
 * idle and the weapon is cancelled. Each Execute first runs an end check chosen by the kind of
 * target, then hands off to MoveOrAttack, which attacks when the target is in weapon range and
 * otherwise paths toward it.
 */
using UnityEngine;

public class AttackOfficerCommand : WorkerCommand
{
    private float randomRange;

    float preDelay;

    float retreatDuration;
    float retreatDelay;

    private UnitModel target;

    public AttackOfficerCommand(UnitModel target)
    {
        this.target = target;
    }

    public UnitModel GetTarget() { return target; }

    public override void OnInit(WorkerModel agent)
    {
        // The agent must be an OfficerModel, because the result of the as-cast is dereferenced
        // directly.
        base.OnInit(agent);
        (agent as OfficerModel).state = OfficerAIState.ATTACK;
        agent.PrepareWeapon();
    }

    public override void OnStart()
    {
        base.OnStart();
    }

    private static float preDelayGun = 0.5f;

    public override void Execute()
    {
        base.Execute();

        MovableObjectNode movableObject = actor.GetMovableNode();

        // 공격끝
        if (target is WorkerModel)
        {
            WorkerModel worker = (WorkerModel)target;
            if (worker.IsDead())
            {
                Finish();
                return;
            }

            // A worker target is only fought while it is out of control or panicking, so an agent
            // that is controllable and calm again ends the attack. Any worker that is not an agent
            // is cast to OfficerModel, so the target must be one of these two kinds.
            if (worker is AgentModel) // 직원일때
            {
                if (((AgentModel)worker).GetState() != AgentAIState.CANNOT_CONTROLL && !worker.IsPanic())
                {
                    Finish();
                    return;
                }
            }
            else
            {
                if (((OfficerModel)worker).GetState() != OfficerAIState.CANNOT_CONTROLL && !worker.IsPanic())
                {
                    Finish();
                    return;
                }
            }
        }
        else if (target is CreatureModel)
        {
            CreatureModel enemy = (CreatureModel)target;
            if (!enemy.script.IsAttackTargetable())
            {
                movableObject.StopMoving();
                Finish();
                return;
            }

            // Unlike AttackCommand, a creature that leaves every passage ends this command instead
            // of pausing it.
            if (enemy.GetMovableNode().GetPassage() == null)
            {
                movableObject.StopMoving();
                Finish();
                return;
            }
        }
        else if (target is StandingItemModel)
        {
            StandingItemModel item = target as StandingItemModel;

            // A standing item in the breakdown state counts as defeated.
            if (item.GetState() == StandingItemScriptBase.StandingItemState.BREAKDOWN)
            {
                movableObject.StopMoving();
                Finish();
                return;
            }
        }

        MoveOrAttack();
    }

    public override void OnStop()
    {
        base.OnStop();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        (actor as OfficerModel).state = OfficerAIState.IDLE;
        actor.CancelWeapon();
    }

    /// <summary>
    /// This only spawns the hit effect at the target and applies no damage.
    /// </summary>
    public void GiveDamage()
    {
        GameObject newObj = Prefab.LoadPrefab("Effect/HitEffectGun");
        newObj.transform.localPosition = target.GetCurrentViewPosition();
    }

    private void MoveOrAttack()
    {
        // Nothing is issued while an attack is in progress, so the current attack is not
        // interrupted by a new attack or move.
        if (actor.IsAttackState()) return;

        MovableObjectNode movableObject = actor.GetMovableNode();

        if (actor.InWeaponRange(target))
        {
            movableObject.StopMoving();
            actor.Attack(target);
        }
        else
        {
            // A path is only issued when the actor is idle, so a move already under way toward the
            // target is not restarted every tick.
            if (!movableObject.IsMoving())
                movableObject.MoveToMovableNode(target.GetMovableNode(), false);
        }
    }
}
