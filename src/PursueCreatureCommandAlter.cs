/*
 * Chases one worker and, on each hit, damages it either with a random value from an inclusive
 * range or with a flat amount. Execute ends the command when the creature stops escaping, the
 * target dies or 10 seconds pass in total. Every second it re-evaluates the target through
 * CheckPursueTarget. Otherwise it lets the creature script's AttackProcess act, or walks toward
 * the target. GiveDamage applies the hit, then lets OnKillWorker decide whether the attack delay
 * is reset.
 */
using System;
using UnityEngine;

public class PursueCreatureCommandAlter : CreatureCommand
{
	public PursueCreatureCommandAlter(WorkerModel target)
	{
		this.targetWorker = target;
	}

	public PursueCreatureCommandAlter(WorkerModel target, float damage)
	{
		this.targetWorker = target;
		this.damage = damage;
	}

	public PursueCreatureCommandAlter(WorkerModel target, RwbpType dmgType, int dmgMin, int dmgMax)
	{
		this.targetWorker = target;
		this.dmgType = dmgType;
		this.dmgMin = dmgMin;
		this.dmgMax = dmgMax;
	}

	public override void OnStart()
	{
		base.OnStart();
		this.changeTargetTimer.StartTimer(1f);
	}

	public override void Execute()
	{
		base.Execute();
		if (this.actor.state != CreatureState.ESCAPE)
		{
			base.Finish();
			return;
		}
		if (this.targetWorker.IsDead())
		{
			this.targetWorker = null;
			base.Finish();
			return;
		}
		this.waitingTime += Time.deltaTime;
		// waitingTime is never reset, so the chase lasts at most 10 seconds however often hits
		// land.
		if (this.waitingTime >= 10f)
		{
			base.Finish();
			return;
		}
		if (this.changeTargetTimer.started && this.changeTargetTimer.RunTimer())
		{
			this.CheckPursueTarget();
			this.changeTargetTimer.StartTimer(1f);
		}
		if (this.actor.script.AttackProcess(this.targetWorker))
		{
			return;
		}
		MovableObjectNode movableNode = this.actor.GetMovableNode();
		if (!movableNode.IsMoving())
		{
			movableNode.MoveToMovableNode(this.targetWorker.GetMovableNode(), false);
		}
	}

	public override void OnDestroy()
	{
		base.OnStop();
		MovableObjectNode movableNode = this.actor.GetMovableNode();
		movableNode.StopMoving();
	}

	private void CheckPursueTarget()
	{
		PassageObjectModel passage = this.actor.GetMovableNode().GetPassage();
		if (passage == null)
		{
			return;
		}
		WorkerModel workerModel = null;
		// The threshold stays at 5, so the last qualifying worker within 5 units in enumeration
		// order is chosen, not the nearest.
		float num = 5f;
		foreach (object obj in passage.GetEnteredTargets())
		{
			MovableObjectNode movableObjectNode = (MovableObjectNode)obj;
			UnitModel unit = movableObjectNode.GetUnit();
			if (!(unit == this.actor))
			{
				if (unit is WorkerModel)
				{
					WorkerModel workerModel2 = unit as WorkerModel;
					if (!workerModel2.IsDead())
					{
						if (!(workerModel2 is AgentModel) || (workerModel2 as AgentModel).activated)
						{
							float distance = MovableObjectNode.GetDistance(this.actor.GetMovableNode(), movableObjectNode);
							if (num >= distance)
							{
								workerModel = workerModel2;
							}
						}
					}
				}
			}
		}
		if (workerModel != null)
		{
			if (workerModel != this.targetWorker)
			{
				// A nonzero dmgMax marks range mode, so the replacement pursuit keeps the same
				// damage setup.
				if (this.dmgMax != 0)
				{
					this.actor.PursueWorkerAlter(workerModel, this.dmgType, this.dmgMin, this.dmgMax);
				}
				else
				{
					this.actor.PursueWorkerAlter(workerModel, this.damage);
				}
			}
		}
		else
		{
			// With no worker within 5 units, the creature is sent to a roaming point.
			this.actor.MoveToNode(MapGraph.instance.GetCreatureRoamingPoint());
		}
	}

	public void GiveDamage()
	{
		if (this.targetWorker.IsDead())
		{
			return;
		}
		this.targetWorker.RecentlyAttackedCreature(this.actor);
		if (this.actor.script.hasUniqueDeadScene())
		{
			this.targetWorker.specialDeadScene = true;
		}
		if (this.dmgMax != 0)
		{
			// Adding 1 to dmgMax makes the range inclusive: 3 and 5 give 3, 4 or 5.
			this.targetWorker.TakeDamage(this.actor, new DamageInfo(this.dmgType, (float)UnityEngine.Random.Range(this.dmgMin, this.dmgMax + 1)));
			DamageParticleEffect.Invoker(this.targetWorker, this.dmgType, this.actor);
		}
		else
		{
			// Flat damage is truncated, so 2.7 deals 2.
			this.targetWorker.TakeDamage(this.actor, new DamageInfo(this.dmgType, (float)((int)this.damage)));
			DamageParticleEffect.Invoker(this.targetWorker, this.dmgType, this.actor);
		}
		if (this.targetWorker.IsDead())
		{
			// When OnKillWorker returns false, the attack delay is left untouched.
			if (!this.actor.script.OnKillWorker(this.targetWorker))
			{
				return;
			}
		}
		else
		{
			this.targetWorker.specialDeadScene = false;
		}
		if (!this.actor.script.HasUniqueAttackDealy())
		{
			this.actor.ResetAttackDelay();
		}
	}

	private WorkerModel targetWorker;

	private RwbpType dmgType = RwbpType.R;

	private float damage = 1f;

	private float elapsedTime;

	private int dmgMin;

	private int dmgMax;

	private float waitingTime;

	private const float maxWaitTime = 10f;

	private Timer changeTargetTimer = new Timer();
}
