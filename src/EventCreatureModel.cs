/*
 * A creature model for creatures that events spawn. It starts out escaped and in the
 * escaped-creature faction, remembers the event that owns it, and replaces the normal per-tick
 * update with a leaner one. Stage start, stage release and escape are not used and only log
 * errors.
 */
using UnityEngine;

public class EventCreatureModel : CreatureModel
{
	private EventBase _eventBase;

	public EventBase eventBase
	{
		get
		{
			return _eventBase;
		}
		private set
		{
			_eventBase = value;
		}
	}

	public EventCreatureModel(long instanceId)
		: base(instanceId)
	{
		state = CreatureState.ESCAPE;
		SetFaction(FactionTypeList.StandardFaction.EscapedCreature);
	}

	public void SetEventBase(EventBase _event)
	{
		eventBase = _event;
	}

	public override void Escape()
	{
		Debug.LogError("EventCreatureModel don't use Escape()");
	}

	public override void OnStageStart()
	{
		Debug.LogError("EventCreatureModel don't use OnStageStart()");
	}

	public override void OnStageRelease()
	{
		Debug.LogError("EventCreatureModel don't use OnStageRelease()");
	}

	public void OnDestroy()
	{
		ClearCommand();
		GetMovableNode().SetActive(isActive: false);
	}

	public override void OnFixedUpdate()
	{
		tempAnim.OnFixedUpdate();
		if (_equipment.weapon != null)
		{
			_equipment.weapon.OnFixedUpdate();
		}
		commandQueue.Execute(this);
		if (!script.UniqueMoveControl())
		{
			if (GetMovableNode().IsMoving())
			{
				SetMoveAnimState(state: true);
			}
			else if (pr != null && pr.animTarget != null)
			{
				pr.animTarget.StopMoving();
			}
		}
		// Creature logic waits until management has started, but queued commands and movement
		// still run every tick.
		if (GameManager.currentGameManager.ManageStarted)
		{
			script.OnFixedUpdate(this);
		}
		movableNode.ProcessMoveNode(metaInfo.speed * movementScale);
	}

	public override bool IsHostile(UnitModel target)
	{
		if (target is WorkerModel)
		{
			return true;
		}
		// This check comes before the CreatureModel check because event creatures are also
		// creature models and would otherwise be judged by IsAutoSuppressable.
		if (target is EventCreatureModel)
		{
			return false;
		}
		if (target is CreatureModel)
		{
			return (target as CreatureModel).script.IsAutoSuppressable();
		}
		if (target is RabbitModel)
		{
			return true;
		}
		return false;
	}
}
