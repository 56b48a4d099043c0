/*
 * Commands that move the actor's movable node toward a target and call Finish on arrival. Each
 * Execute reissues the move order whenever movement has stopped, and OnStop halts movement.
 */
using UnityEngine;

public class MoveWorkerCommand : WorkerCommand
{

	public MapNode targetNode;
	public MovableObjectNode targetMovable;

	public MoveWorkerCommand(MapNode targetNode)
	{
		this.targetNode = targetNode;
	}

	public MoveWorkerCommand(MovableObjectNode movableNode)
	{
		this.targetMovable = movableNode;
	}

	/// <summary>
	/// Each constructor sets only one target, and a set targetNode takes precedence.
	/// </summary>
	public override void OnStart()
	{
		base.OnStart();
		MovableObjectNode movableObj = actor.GetMovableNode();
		if (targetNode != null)
		{
			movableObj.MoveToNode(targetNode, false);
		}
		else
			movableObj.MoveToMovableNode(targetMovable, false);
	}

	public override void Execute()
	{
		base.Execute();

		MovableObjectNode movableObj = actor.GetMovableNode();

		if (targetNode != null)
		{
			if (movableObj.IsMoving() == false)
			{
				movableObj.MoveToNode(targetNode, false);
			}

			// Arrival is judged by comparing node ids, not positions.
			if (movableObj.GetCurrentNode() != null && movableObj.GetCurrentNode().GetId() == targetNode.GetId())
			{
				Finish();
			}
		}
		else
		{
			if (movableObj.IsMoving() == false)
			{
				movableObj.MoveToMovableNode(targetMovable, false);
			}

			// For a moving target, arrival means being less than 1 unit from it.
			if (MovableObjectNode.GetDistance(movableObj, targetMovable) < 1f)
			{
				Finish();
			}
		}
	}

	public override void OnStop()
	{
		base.OnStop();
		MovableObjectNode movableObj = actor.GetMovableNode();
		movableObj.StopMoving();
	}
}


public class MoveFromNullPassageCommand : WorkerCommand
{
	MapNode currentTargetNode;

	public MoveFromNullPassageCommand()
	{
	}

	/// <summary>
	/// The roaming point is chosen once, and every retry heads back to that same node.
	/// </summary>
	public override void OnStart()
	{
		base.OnStart();
		MovableObjectNode movableObj = actor.GetMovableNode();

		currentTargetNode = MapGraph.instance.GetCreatureRoamingPoint();
		movableObj.MoveToNode(currentTargetNode, false);
	}

	public override void Execute()
	{
		base.Execute();
		MovableObjectNode movableObj = actor.GetMovableNode();

		// Being inside any passage counts as done, even before the node is reached.
		if (movableObj.GetPassage() != null)
		{
			Finish();
			return;
		}

		if (movableObj.IsMoving() == false)
		{
			movableObj.MoveToNode(currentTargetNode, false);
		}
	}

	public override void OnStop()
	{
		base.OnStop();
		MovableObjectNode movableObj = actor.GetMovableNode();
		movableObj.StopMoving();
	}
}
