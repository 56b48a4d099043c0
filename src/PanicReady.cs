/*
 * Transitional panic state. While the worker is outside a passage or inside an isolate passage, it
 * keeps being sent to a random node of its sefira. Once in an ordinary passage it stands still
 * until waitTime passes; then agents switch weapons and PanicReadyComplete is called.
 */
using UnityEngine;

public class PanicReady : PanicAction
{
	public PanicReady(WorkerModel target)
	{
		this.actor = target;
		this.elapsedTime = 0f;
	}

	public override void Init()
	{
		if (this.actor.haltUpdate)
		{
			this.actor.ReleaseUpdate();
		}
		if (this.actor is AgentModel)
		{
		}
		else
		{
			this.waitTime = 1f;
		}
		this.actor.SetWorkerFaceType(WorkerSprite.WorkerFaceType.PANIC);
		this.actor.SetPanicAnim(true);
	}

	public override void PanicEnd()
	{
	}

	public override void Execute()
	{
		PassageObjectModel passage = this.actor.GetMovableNode().GetPassage();
		if (passage == null || passage.IsIsolate())
		{
			if (!this.actor.GetMovableNode().IsMoving())
				this.actor.MoveToNode(MapGraph.instance.GetSepiraNodeByRandom(this.actor.currentSefira));
			return;
		}
		this.actor.StopAction();
		// Time accumulates only while standing in an ordinary passage.
		this.elapsedTime += Time.deltaTime;
		if (this.elapsedTime > this.waitTime)
		{
			this.StartPanicAction();
		}
	}

	public void StartPanicAction()
	{
		WorkerUnit workerUnit = this.actor.GetWorkerUnit();
		if (workerUnit is AgentUnit)
		{
			(workerUnit as AgentUnit).OnChangeWeapon();
		}
		this.actor.PanicReadyComplete();
	}

	protected WorkerModel actor;

	protected float elapsedTime;

	protected float waitTime = 1f;
}
