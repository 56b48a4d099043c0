/*
 * A worker command that makes a worker under the orchestra's effect chase and strike one chosen
 * unit. Each Execute ends the command if the target can no longer be attacked. If the target has
 * stayed more than 10 units away for 3 seconds, it ends the command and asks the owning
 * Uncontrollable_SilentOrchestra to retarget. Otherwise CheckRange turns both units to face each
 * other and attacks when in range, walks toward the target when out of range, or wanders the
 * current passage. Execute also stops a worker target from working, and GiveDamage applies red
 * damage equal to the actor's truncated damage.
 */
using UnityEngine;

public class UnconPursueInSilentOrchestra : WorkerCommand
{
	private Timer randomMoveTimer = new Timer();

	private UnitModel currentTarget;

	private Uncontrollable_SilentOrchestra uncon;

	private SilentOrchestra orchestra;

	/// <summary>
	/// Seconds counted while the target is more than 10 units away; CheckRange resets it to 0
	/// whenever the target is back within 10, so only an unbroken 3-second stretch triggers
	/// retargeting.
	/// </summary>
	private float miss;

	public float attackRange = 1.2f;

	private WorkerModel workerActor => actor as WorkerModel;

	public UnconPursueInSilentOrchestra(UnitModel target, SilentOrchestra orchestra)
	{
		currentTarget = target;
		this.orchestra = orchestra;
	}

	public override void OnInit(WorkerModel agent)
	{
		base.OnInit(agent);
		if (actor is WorkerModel)
		{
			// Keeps the worker's orchestra action so Execute can ask it for a new target; the
			// as-cast yields null for any other action type.
			uncon = ((WorkerModel)actor).unconAction as Uncontrollable_SilentOrchestra;
		}
	}

	public override void OnStart()
	{
		base.OnStart();
	}

	public override void Execute()
	{
		base.Execute();
		if (!currentTarget.IsAttackTargetable())
		{
			Finish();
			return;
		}
		if (miss >= 3f)
		{
			// Finish runs first, then the owner picks a new target and may install a fresh pursue
			// command in place of this one.
			Finish();
			uncon.StartTargeting();
			return;
		}
		CheckRange();
		if (currentTarget is WorkerModel)
		{
			WorkerModel workerModel = currentTarget as WorkerModel;
			// An agent target has its current work cancelled; an officer target is stopped unless
			// it is itself under the orchestra's effect, so fellow listeners keep their own
			// actions.
			if (workerModel is AgentModel)
			{
				AgentModel agentModel = workerModel as AgentModel;
				if (agentModel.currentSkill != null)
				{
					agentModel.currentSkill.CancelWork();
				}
			}
			else if (workerModel is OfficerModel && !(((WorkerModel)currentTarget).unconAction is Uncontrollable_SilentOrchestra))
			{
				((WorkerModel)currentTarget).StopAction();
			}
			// Checked after CheckRange, so an invincible worker still receives this tick's attack
			// attempt before the command ends.
			if (workerModel.invincible)
			{
				Finish();
			}
		}
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	public void GiveDamage()
	{
		if (currentTarget is WorkerModel)
		{
			WorkerModel workerModel = (WorkerModel)currentTarget;
			// The double cast truncates damage toward zero, e.g. 7.8 becomes 7 red damage.
			currentTarget.TakeDamage(new DamageInfo(RwbpType.R, (float)(int)actor.damage));
			if (workerModel.IsDead())
			{
				OnKillTarget();
			}
		}
		else
		{
			currentTarget.TakeDamage(new DamageInfo(RwbpType.R, (float)(int)actor.damage));
		}
	}

	public void OnKillTarget()
	{
		workerActor.unconAction.OnKillTarget();
		Finish();
	}

	private void CheckRange()
	{
		// One distance serves two checks: the attack range of 1.2 below, and the 10-unit limit for
		// the miss counter at the end.
		float distance = MovableObjectNode.GetDistance(actor.GetMovableNode(), currentTarget.GetMovableNode());
		if (distance <= attackRange)
		{
			float x = actor.GetCurrentViewPosition().x;
			float x2 = currentTarget.GetCurrentViewPosition().x;
			// When both x positions are equal, neither branch runs and facings stay as they were.
			if (x > x2)
			{
				actor.GetMovableNode().SetDirection(UnitDirection.LEFT);
				currentTarget.GetMovableNode().SetDirection(UnitDirection.RIGHT);
			}
			if (x < x2)
			{
				actor.GetMovableNode().SetDirection(UnitDirection.RIGHT);
				currentTarget.GetMovableNode().SetDirection(UnitDirection.LEFT);
			}
			// An attack starts only once the delay has run out; the delay is then restarted and
			// movement held for 1 second.
			if (actor.remainAttackDelay <= 0f)
			{
				actor.SetAttackDelay();
				actor.SetMoveDelay(1f);
				if (currentTarget is WorkerModel)
				{
					workerActor.OnAttackWorker((WorkerModel)currentTarget);
				}
				if (currentTarget is WorkerModel)
				{
					// If the action reports that the next hit will kill and its kill hook returns
					// true, the command ends before movement is stopped.
					if (workerActor.unconAction != null && workerActor.unconAction.IsNextAttackWillKillTarget() && workerActor.unconAction.OnNextAttakInvokeKill())
					{
						Finish();
						return;
					}
					if (currentTarget is OfficerModel && !(((WorkerModel)currentTarget).unconAction is Uncontrollable_SilentOrchestra))
					{
						((WorkerModel)currentTarget).StopAction();
					}
				}
				MovableObjectNode movableNode = actor.GetMovableNode();
				movableNode.StopMoving();
			}
		}
		else if (actor.remainAttackDelay < 0f)
		{
			MovableObjectNode movableNode2 = actor.GetMovableNode();
			if (!movableNode2.IsMoving())
			{
				// A blocked, idle mover has its blocked timer cleared and the command ends instead
				// of retrying the path.
				if (movableNode2.isBlocked)
				{
					movableNode2.blockedTimer = 0f;
					Finish();
					return;
				}
				movableNode2.MoveToMovableNode(currentTarget.GetMovableNode(), false);
			}
		}
		else
		{
			RandomMove();
		}
		if (distance > 10f)
		{
			miss += Time.deltaTime;
		}
		else
		{
			miss = 0f;
		}
	}

	private void RandomMove()
	{
		if (actor.GetMovableNode().IsMoving())
		{
			return;
		}
		PassageObjectModel passageObjectModel = actor.GetMovableNode().currentPassage;
		if (passageObjectModel != null)
		{
			MapNode[] nodeList = passageObjectModel.GetNodeList();
			// Random.Range with ints excludes the upper bound, so any node index from 0 to
			// Length-1 can be picked.
			actor.GetMovableNode().MoveToNode(nodeList[Random.Range(0, nodeList.Length)], false);
			randomMoveTimer.StartTimer(1f);
		}
	}
}
