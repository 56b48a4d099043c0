/*
 * Keeps a worker trailing another movable node. It stops within one unit of the target (squared
 * distance under 1) and otherwise starts a path whenever it is not already moving. When the two
 * nodes are in different passages, the follower's node is assigned from the target's.
 */
using UnityEngine;

public class FollowWorkerCommand : WorkerCommand
{
    public float elapsedTime;
    public MovableObjectNode targetMovable;

    public FollowWorkerCommand(MovableObjectNode target)
    {
        targetMovable = target;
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

        MovableObjectNode movableObject = actor.GetMovableNode();

        if ((movableObject.GetCurrentViewPosition() - targetMovable.GetCurrentViewPosition()).sqrMagnitude < 1)
        {
            movableObject.StopMoving();
        }
        else if (!movableObject.IsMoving())
        {
            movableObject.MoveToMovableNode(targetMovable, false);
        }
        
        if (targetMovable.GetPassage() != actor.GetMovableNode().GetPassage())
        {
            actor.GetMovableNode().Assign(targetMovable);
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }
}
