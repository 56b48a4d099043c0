/*
 * Chases a main target and, on each hit, damages every valid unit in a strip in front of the
 * creature rather than just the target. Execute finishes when the creature leaves escape, the
 * target dies, or 10 seconds pass without a hit. While canMove is set, it retargets to the nearest
 * agent every second and walks toward the target. Once AttackProcess reports an attack, canMove
 * stays false, freezing retargeting and movement, until GiveDamage clears it and resets the wait.
 * Retargeting installs a new instance of this command that keeps the damage and range.
 */
using System.Collections.Generic;
using UnityEngine;

public class PursueCreatureCommandMultipleAttack : CreatureCommand
{
	public PursueCreatureCommandMultipleAttack(WorkerModel mainTarget)
	{
		this.targetWorker = mainTarget;
		this.canMove = true;
	}

	public PursueCreatureCommandMultipleAttack(WorkerModel mainTarget, float damage)
	{
		this.targetWorker = mainTarget;
		this.canMove = true;
		this.damage = damage;
	}

	public PursueCreatureCommandMultipleAttack(WorkerModel mainTarget, float damage, float range)
	{
		this.targetWorker = mainTarget;
		this.canMove = true;
		this.damage = damage;
		this.range = range;
	}

	public void SetRange(float range)
	{
		this.range = range;
	}

	public override void OnStart()
	{
		base.OnStart();
		this.attackDelay.StartTimer(1f);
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
			base.Finish();
			return;
		}
		this.waitingTime += Time.deltaTime;
		// GiveDamage zeroes waitingTime, so this timeout measures the time since the last hit.
		if (this.waitingTime >= 10f)
		{
			base.Finish();
			return;
		}
		if (this.canMove)
		{
			if (this.attackDelay.started)
			{
				if (this.attackDelay.RunTimer())
				{
					this.CheckPursueTarget();
					this.attackDelay.StartTimer(1f);
				}
			}
		}
		if (this.actor.script.AttackProcess(this.targetWorker))
		{
			this.canMove = false;
			return;
		}
		MovableObjectNode movableNode = this.actor.GetMovableNode();
		if (this.canMove)
		{
			if (!movableNode.IsMoving())
			{
				movableNode.MoveToMovableNode(this.targetWorker.GetMovableNode(), false);
			}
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
		AgentModel[] nearAgents = AgentManager.instance.GetNearAgents(this.actor.GetMovableNode());
		if (nearAgents.Length > 0)
		{
			AgentModel newMainTarget = null;
			// Ties keep the earlier agent because the comparison is strict.
			float nearestDistance = 100000f;
			AgentModel[] array = nearAgents;
			for (int i = 0; i < array.Length; i++)
			{
				AgentModel agentModel = array[i];
				float distance = (agentModel.GetCurrentViewPosition() - this.actor.GetCurrentViewPosition()).magnitude;
				if (nearestDistance > distance)
				{
					nearestDistance = distance;
					newMainTarget = agentModel;
				}
			}
			if (newMainTarget != null)
			{
				if (newMainTarget != this.targetWorker)
				{
					this.actor.SetPursueWorkerCommand(newMainTarget, new PursueCreatureCommandMultipleAttack(newMainTarget, this.damage, this.range));
				}
			}
		}
	}

	public void GiveDamage()
	{
		this.waitingTime = 0f;
		this.canMove = true;
		UnitDirection direction = this.actor.GetMovableNode().GetDirection();
		float actorX = this.actor.GetCurrentViewPosition().x;
		List<UnitModel> targetsInRange = this.GetTargetsInRange();
		List<UnitModel> list = new List<UnitModel>();
		foreach (UnitModel candidate in targetsInRange)
		{
			float targetX = candidate.GetCurrentViewPosition().x;
			if (direction == UnitDirection.RIGHT)
			{
				// The strip covers range units ahead of the facing direction; facing RIGHT at x 10
				// with range 1, it takes units from x 10 to 11.
				if (targetX < actorX || targetX > actorX + this.range)
				{
					continue;
				}
			}
			else if (targetX > actorX || targetX < actorX - this.range)
			{
				continue;
			}
			list.Add(candidate);
		}
		if (list.Count != 0)
		{
			// Damage is floored at 1 and then truncated, so 0.4 deals 1 and 2.9 deals 2.
			float hitDamage = this.damage;
			if (hitDamage < 1f)
			{
				hitDamage = 1f;
			}
			foreach (UnitModel target in list)
			{
				if (target is WorkerModel)
				{
					WorkerModel workerModel = target as WorkerModel;
					workerModel.RecentlyAttackedCreature(this.actor);
					if (this.actor.script.hasUniqueDeadScene())
					{
						workerModel.specialDeadScene = true;
					}
					workerModel.TakeDamage(this.actor, new DamageInfo(RwbpType.R, (float)((int)hitDamage)));
					DamageParticleEffect.Invoker(workerModel, RwbpType.R, this.actor);
					if (workerModel.IsDead())
					{
						// A false OnKillWorker stops the sweep, leaving later targets unhit and
						// the attack delay unreset.
						if (!this.actor.script.OnKillWorker(workerModel))
						{
							return;
						}
					}
					else
					{
						workerModel.specialDeadScene = false;
					}
				}
				else if (target is CreatureModel)
				{
					// Escaped creatures in the strip also take the hit, without any kill handling.
					target.TakeDamage(this.actor, new DamageInfo(RwbpType.R, (float)((int)hitDamage)));
				}
			}
		}
		if (!this.actor.script.HasUniqueAttackDealy())
		{
			this.actor.ResetAttackDelay();
		}
	}

	/// <summary>
	/// Collects the units on the creature's current passage, dropping dead workers, deactivated
	/// agents and creatures that are not escaped. Units of any other kind pass unfiltered, and an
	/// empty list is returned when there is no passage.
	/// </summary>
	public List<UnitModel> GetTargetsInRange()
	{
		List<UnitModel> list = new List<UnitModel>();
		PassageObjectModel passage = this.actor.GetMovableNode().currentPassage;
		if (passage == null)
		{
			return list;
		}
		foreach (MovableObjectNode movableObjectNode in passage.GetEnteredTargets(this.actor.GetMovableNode()))
		{
			UnitModel unit = movableObjectNode.GetUnit();
			if (unit is WorkerModel)
			{
				WorkerModel workerModel = unit as WorkerModel;
				if (workerModel.IsDead())
				{
					continue;
				}
				if (workerModel is AgentModel)
				{
					AgentModel agentModel = workerModel as AgentModel;
					if (!agentModel.activated)
					{
						continue;
					}
				}
			}
			else if (unit is CreatureModel)
			{
				CreatureModel creatureModel = unit as CreatureModel;
				if (creatureModel.state != CreatureState.ESCAPE)
				{
					continue;
				}
			}
			list.Add(unit);
		}
		return list;
	}

	private WorkerModel targetWorker;

	private float damage = 1f;

	private float elapsedTime;

	private bool canMove;

	/// <summary>
	/// Default reach of 1 unit when no range is given.
	/// </summary>
	private float range = 1f;

	private float waitingTime;

	private const float maxWaitTime = 10f;

	private Timer attackDelay = new Timer();
}
