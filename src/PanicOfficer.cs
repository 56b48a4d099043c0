/*
 * Panic behaviour for officers: Init rolls a 10% self-harm chance and starts a 60-second return
 * timer and a 30-second retry timer. Each Execute re-rolls when the retry timer fires and keeps
 * the officer wandering between random roaming nodes of its current sefira. It stops the panic
 * once the return timer has run out, CheckEscapedState holds and the emergency level is 0.
 */
using System;
using UnityEngine;

public class PanicOfficer : PanicAction
{
	public PanicOfficer(WorkerModel target)
	{
		this.actor = target;
	}

	public override void Init()
	{
		this.TrySuicide();
		this._returnPanicTimer.StartTimer(60f);
		this._retryTimer.StartTimer(30f);
	}

	public override void PanicEnd()
	{
	}

	public override void Execute()
	{
		// Nothing runs while the animator has a UniqueDead parameter that is set.
		if (AnimatorUtil.HasParameter(this.actor.workerAnimator, "UniqueDead"))
		{
			if (this.actor.workerAnimator.GetBool("UniqueDead"))
			{
				return;
			}
		}
		this._returnPanicTimer.RunTimer();
		if (!this._returnPanicTimer.started && SefiraManager.instance.CheckEscapedState() && PlayerModel.emergencyController.currentLevel == 0)
		{
			this.actor.StopPanic();
			return;
		}
		if (this._retryTimer.RunTimer())
		{
			this.TrySuicide();
			this._retryTimer.StartTimer(30f);
		}
		if (this._state == PanicOfficer.OfficerPanicState.WANDER)
		{
			if (!this.actor.GetMovableNode().IsMoving())
			{
				this.actor.MoveToNode(MapGraph.instance.GetRoamingNodeByRandom(this.actor.currentSefira));
			}
		}
	}

	public void TrySuicide()
	{
		if (UnityEngine.Random.value <= 0.1f)
		{
			this.actor.GetWorkerUnit().SetDeadType(DeadType.PANIC_SUICIDE_OFFICER);
			this.actor.Die();
			return;
		}
		if (this.actor.IsDead())
		{
			return;
		}
		this._state = PanicOfficer.OfficerPanicState.WANDER;
	}

	private WorkerModel actor;

	private const float suicideProb = 0.1f;

	private PanicOfficer.OfficerPanicState _state;

	private Timer _returnPanicTimer = new Timer();

	private Timer _retryTimer = new Timer();

	public enum OfficerPanicState
	{
		ATTACK,
		WANDER
	}
}
