/*
 * Panic behaviour for agents who roam between creature roaming points and, once a second, deal W
 * damage to every other worker on the same passage. Init swaps in the panic animator with panic
 * type 2; OnDie and PanicEnd restore the default one.
 */
using System.Collections.Generic;
using UnityEngine;

public class PanicRoaming : PanicAction
{
	public PanicRoaming(AgentModel actor)
	{
		this.actor = actor;
	}

	public override void Init()
	{
		this.actor.GetWorkerUnit().animChanger.ChangeAnimator(WorkerSpine.AnimatorName.AgentPanic, true);
		this.actor.workerAnimator.SetInteger("PanicType", 2);
		this.actor.GetUnit().spriteSetter.SetPanicShadow(true, RwbpType.B);
	}

	public override void OnDie()
	{
		this.actor.GetWorkerUnit().animChanger.ChangeAnimator();
	}

	public override void PanicEnd()
	{
		this.actor.GetWorkerUnit().animChanger.ChangeAnimator();
	}

	public override void Execute()
	{
		if (this._dmgTimer.RunTimer())
		{
			List<WorkerModel> list = new List<WorkerModel>();
			PassageObjectModel passage = this.actor.GetMovableNode().GetPassage();
			if (passage != null)
			{
				foreach (object obj in passage.GetEnteredTargets())
				{
					MovableObjectNode movableObjectNode = (MovableObjectNode)obj;
					UnitModel unit = movableObjectNode.GetUnit();
					if (!(unit == this.actor))
					{
						WorkerModel workerModel = unit as WorkerModel;
						if (workerModel != null)
						{
							list.Add(workerModel);
						}
					}
				}
			}
			foreach (WorkerModel workerModel2 in list)
			{
				// Damage is the agent's level times the multiplier for its level against the
				// victim's risk level; level 3 with a multiplier of 1.5 deals 4.5.
				float num = (float)this.actor.level * UnitModel.GetDmgMultiplierByEgoLevel(this.actor.level, workerModel2.GetRiskLevel());
				workerModel2.TakeDamage(new DamageInfo(RwbpType.W, num));
			}
		}
		// Restarts the 1-second timer whenever it is not running, giving one damage pulse per
		// second.
		if (!this._dmgTimer.started)
		{
			this._dmgTimer.StartTimer(1f);
		}
		if (!this.actor.GetMovableNode().IsMoving())
		{
			// A new roaming move is issued only when the agent stands idle with no command left.
			if (this.actor.GetCurrentCommand() == null)
			{
				this.actor.MoveToNode(MapGraph.instance.GetCreatureRoamingPoint());
			}
		}
	}

	public override float GetMovementMultiplier()
	{
		return 1f + (float)this.actor.level * 0.1f;
	}

	private AgentModel actor;

	private Timer _dmgTimer = new Timer();
}
