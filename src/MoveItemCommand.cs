/*
 * Moves a standing item to a map node or a movable node and finishes on arrival. OnStart issues
 * the move, and Execute re-issues it whenever movement has stopped and checks for arrival. OnStop
 * halts movement, so an interrupted command leaves the item standing until it resumes.
 */
using UnityEngine;

public class MoveItemCommand : StandingCommand
{
    public MapNode targetNode;
    public MovableObjectNode targetMovable;

    public MoveItemCommand(MapNode targetNode)
    {
        this.targetNode = targetNode;
    }
    public MoveItemCommand(MovableObjectNode targetMovable)
    {
        this.targetMovable = targetMovable;
    }
    /// <summary>
    /// 무빙노드 초기화 형태를 든 상태로 시작상황임.
    /// </summary>
    public override void OnStart()
    {
        base.OnStart();
        MovableObjectNode movable = actor.GetMovableNode();
        if (targetNode != null)
        {
            movable.MoveToNode(targetNode, false);
        }
        else
        {
            movable.MoveToMovableNode(targetMovable, false);
        }
    }
    /// <summary>
    /// 매프레임 동작할 이동 경로 계산
    /// </summary>
    public override void Execute()
    {
        base.Execute();
        MovableObjectNode movable = actor.GetMovableNode();
        if (targetNode != null)
        {
            // Restarting here lets the command resume after OnStop halted it while another command
            // ran ahead of it.
            if (!movable.IsMoving())
            {
                movable.MoveToNode(targetNode, false);
            }
            // On this branch arrival compares node references; on the movable-node branch it
            // requires a distance under 1.
            if (movable.GetCurrentNode() == targetNode)
            {
                Finish();
            }
        }
        else
        {
            if (!movable.IsMoving())
            {
                movable.MoveToMovableNode(targetMovable, false);
            }
            if (MovableObjectNode.GetDistance(movable, targetMovable) < 1)
            {
                Finish();
            }
        }
    }

    public override void OnStop()
    {
        base.OnStop();
        MovableObjectNode movable = actor.GetMovableNode();
        movable.StopMoving();
    }
}
