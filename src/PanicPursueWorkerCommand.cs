/*
 * Drives a panicked agent to attack the nearest attackable unit in its current passage. Each
 * Execute ends the command if the current target is no longer attackable, then rescans the passage
 * and may switch targets, then attacks in weapon range or paths toward the target. The weapon is
 * readied on init, and on destroy the weapon is cancelled and the agent's pursuit ends.
 */
using UnityEngine;

public class PanicPursueWorkerCommand : WorkerCommand
{
    public float elapsedTime;
    UnitModel target;

    public PanicPursueWorkerCommand(UnitModel target)
    {
        this.target = target;
    }

    public override void OnInit(WorkerModel agent)
    {
        base.OnInit(agent);
        agent.PrepareWeapon();
    }

    public override void OnStart()
    {
        base.OnStart();
    }

    public override void Execute()
    {
        base.Execute();

        if (!target.IsAttackTargetable())
        {
            Finish();
            return;
        }

        CheckPursueTarget();
        MoveOrAttack();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        ((AgentModel)actor).FinishPursueAgent();

        actor.CancelWeapon();
    }

    private void CheckPursueTarget()
    {
        PassageObjectModel passage = actor.GetMovableNode().GetPassage();
        if (passage != null)
        {
            UnitModel found = null;
            // The nearest unit wins. With units at distances 4 and 2, the one at 2 is kept, and on
            // a tie the first unit seen stays because the comparison is strict.
            float foundDist = 100000;
            foreach(MovableObjectNode m in passage.GetEnteredTargets())
            {
                UnitModel unit = m.GetUnit();

                if (unit == actor) continue;
                if (!unit.IsAttackTargetable()) continue;

                var foundDistCand = MovableObjectNode.GetDistance(unit.GetMovableNode(), actor.GetMovableNode());
                if(foundDist > foundDistCand)
                {
                    foundDist = foundDistCand;
                    found = unit;
                }
            }

            // The target only changes when a different unit is nearest, so PursueAgent is not
            // called again for the same target each tick; the cast needs the actor to be an
            // AgentModel.
            if (found != null && found != target)
            {
                ((AgentModel)actor).PursueAgent(found);
                target = found;
            }
        }
    }

    private void MoveOrAttack()
    {
        if (actor.IsAttackState()) return;

        MovableObjectNode movableObject = actor.GetMovableNode();

        if (actor.InWeaponRange(target))
        {
            movableObject.StopMoving();
            actor.Attack(target);
            target.UnderAttack(actor);
        }
        else
        {
            if (!movableObject.IsMoving())
                movableObject.MoveToMovableNode(target.GetMovableNode(), false);
        }
    }
}
