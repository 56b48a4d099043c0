/*
 * Moves a creature either to a fixed map node or toward a moving object node, depending on which
 * constructor was used. OnStart issues the move, Execute re-issues it whenever movement has
 * stopped and finishes on arrival, and OnStop halts movement.
 */
using UnityEngine;

public class MoveCreatureCommand : CreatureCommand
{
	public MoveCreatureCommand(MapNode targetNode)
	{
		this.targetNode = targetNode;
	}

	public MoveCreatureCommand(MovableObjectNode movableNode)
	{
		this.targetMovable = movableNode;
	}

	public override void OnStart()
	{
		base.OnStart();
		MovableObjectNode movableNode = this.actor.GetMovableNode();
		if (this.targetNode != null)
		{
			movableNode.MoveToNode(this.targetNode, false);
		}
		else
		{
			movableNode.MoveToMovableNode(this.targetMovable, false);
		}
	}

	public override void Execute()
	{
		base.Execute();
		MovableObjectNode movableNode = this.actor.GetMovableNode();
		if (this.targetNode != null)
		{
			if (!movableNode.IsMoving())
			{
				movableNode.MoveToNode(this.targetNode, false);
			}
			// Arrival is matched by node id, so the command finishes as soon as the current node
			// carries the target's id.
			if (movableNode.GetCurrentNode() != null && movableNode.GetCurrentNode().GetId() == this.targetNode.GetId())
			{
				base.Finish();
			}
		}
		else
		{
			if (!movableNode.IsMoving())
			{
				movableNode.MoveToMovableNode(this.targetMovable, false);
			}
			// A moving target counts as reached once it is closer than 1 unit.
			if (MovableObjectNode.GetDistance(movableNode, this.targetMovable) < 1f)
			{
				base.Finish();
			}
		}
	}

	public override void OnStop()
	{
		base.OnStop();
		MovableObjectNode movableNode = this.actor.GetMovableNode();
		movableNode.StopMoving();
	}

	public MapNode targetNode;

	public MovableObjectNode targetMovable;
}
