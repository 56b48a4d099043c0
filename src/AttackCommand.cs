/*
 * Moves a worker toward a target unit each tick and ends once a creature target stops being
 * attack-targetable or a worker target is dead. Execute runs its steps in order: the end checks
 * first, then a pause while the target has no passage, then a hold during any move delay, and
 * finally a new path to the target's node. A new path is only started when the actor is idle and
 * has no delay left. GiveDamage deals red-type damage equal to the actor's damage value and spawns
 * a hit effect at the target's view position.
 */
using UnityEngine;

public class AttackCommand : WorkerCommand
{
    UnitModel target;
    private float range = 3f;

    float preDelay;
    float postDelay;

    bool retreat;
    int damage;
    float retreatDuration;
    float retreatDelay;

    public AttackCommand(UnitModel target)
    {
        this.target = target;
    }

    public override void OnInit(WorkerModel agent)
    {
        base.OnInit(agent);
    }

    public override void OnStart()
    {
        base.OnStart();
    }

    public override void Execute()
    {
        base.Execute();
        if (target != null)
        {
            MovableObjectNode movableObject = actor.GetMovableNode();

            if (target is CreatureModel)
            {
                CreatureModel enemy = (CreatureModel)target;
                if (!enemy.script.IsAttackTargetable())
                {
                    movableObject.StopMoving();
                    Finish();
                    return;
                }
            }
            else if (target is WorkerModel)
            {
                WorkerModel worker = (WorkerModel)target;
                if (worker.IsDead())
                {
                    movableObject.StopMoving();
                    Finish();
                    return;
                }
            }
            else if (target is StandingItemModel)
            {
            }

            // A target outside every passage cannot be pathed to, so the actor halts but the
            // command does not finish; chasing resumes once the target has a passage again.
            if (target.GetMovableNode().GetPassage() == null)
            {
                movableObject.StopMoving();
                return;
            }

            // The actor is held in place while a move delay remains, and the move call below
            // checks the same delay, so moving starts again only once it runs out.
            if (actor.remainMoveDelay > 0f)
            {
                movableObject.StopMoving();
            }

            if (CheckRange()) return;

            if (!movableObject.IsMoving() && actor.remainMoveDelay <= 0f)
                movableObject.MoveToMovableNode(target.GetMovableNode(), false);
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public void GiveDamage()
    {
        target.TakeDamage(new DamageInfo(RwbpType.R, actor.damage));

        GameObject newObj = Prefab.LoadPrefab("Effect/HitEffectGun");
        newObj.transform.localPosition = target.GetCurrentViewPosition();
    }

    bool CheckRange()
    {
        return false;
    }
}
