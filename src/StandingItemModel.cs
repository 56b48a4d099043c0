/*
 * A placed object on the map that owns a movable node, a command queue and an optional behaviour
 * script created from a type name. The constructor places it and resolves its department. LoadData
 * then fetches item data and builds the script, which also sets hp. Each fixed tick runs the
 * script and then, unless blocked, drains queued commands and advances movement. Damage dealt by
 * unowned items can pass through an interceptor, and the breakdown state comes from the script or,
 * when there is no script, from hp.
 */
using System;
using UnityEngine;

[Serializable]
public class StandingItemModel : UnitModel {

	public StandingItemUnit unit;

	public StandingItemScriptBase script;
	private StandingCommandQueue commandQueue;

	public ItemObjectData data;

	public UnitModel owner;

	private const float defaultMovement = 1f;

	protected Sefira currentSefira = null;
	protected MapNode currentNode = null;

	/// <summary>
	/// Multiplies defaultMovement (1) on every tick, and SetSpeedMult() with no argument restores
	/// it to 1.
	/// </summary>
	public float speedMult = 1f;

	public delegate bool TakeDamageEvent(UnitModel target, float damage);

	public bool useGlobalPosition = false;

	public bool blockScaling = false;
	public bool blockPosition = false;

	public bool blockActionUpdate = false;

	/// <summary>
	/// Consulted only when the item has no owner.
	/// </summary>
	private TakeDamageEvent damageEvent = null;

	public StandingItemModel(UnitModel owner, MapNode position) {
		this.owner = owner;
		CommonGenerator();
		SetPosition(position);
	}

	private void CommonGenerator()
    {
		movableNode = new MovableObjectNode(this);
		movableNode.SetActive(true);
		movableNode.SetPassageChangedParam(this);

		instanceId = StandingItemManager.instance.GetInstId();

		commandQueue = new StandingCommandQueue(this);
	}

	public void SetPosition(MapNode node) {
		movableNode.SetCurrentNode(node);
		currentNode = node;

		// The node must have an attached passage, and the department follows that passage.
		var sefiraName = node.GetAttachedPassage().GetSefiraName();
		currentSefira = SefiraManager.instance.GetSefira(sefiraName);
	}

	public void LoadData(long id) {
		ItemObjectData data = ItemObjectManager.instance.GetData(id);
		// data must be assigned before BuildScript, because BuildScript reads data.maxHp.
		this.data = data;

		BuildScript(data.script);
		if(data.maxHp != 0) {
			this.baseMaxHp = data.maxHp;
		}
	}

	public Sefira GetSefira() {
		return currentSefira;
	}

	public void BuildScript(string scriptName) {
		// scriptName must resolve through Type.GetType to a StandingItemScriptBase subtype with a
		// parameterless constructor, or this call throws.
		script = (StandingItemScriptBase)Activator.CreateInstance(Type.GetType(scriptName));
		script.SetModel(this);
		script.Init();

		// A nonzero data.maxHp overrides the script's value: with script 100 and data 250, max hp
		// is 250, while data 0 keeps 100. hp then starts full.
		this.baseMaxHp = script.MaxHp;
		if(data.maxHp != 0) {
			baseMaxHp = data.maxHp;
		}
		this.hp = this.baseMaxHp;
	}

	public void SetUnit(StandingItemUnit unit) {
		this.unit = unit;
	}

	public void OnFixedUpdate() {
		if(script != null) {
			script.OnFixedUpdate(this);
		}

		// Freezes commands and movement but not the script tick above.
		if(!blockActionUpdate) {
			ProcessAction();
			movableNode.ProcessMoveNode(defaultMovement * speedMult);
		}
	}

	public void SetSpeedMult(float value) {
		this.speedMult = value;
	}

	public void SetSpeedMult() {
		this.speedMult = defaultMovement;
	}

	public void ProcessAction() {
		commandQueue.Execute(this);
    }

	public void DestroyUnit() {
		if(script != null) {
			script.OnDestroyStandingItem();
		}
		unit.MannualDestroy();
	}

	public void GiveDamage(UnitModel target, float damage) {
		// Owned items always deal red damage directly and bypass the interceptor.
		if(owner != null) {
			target.TakeDamage(new DamageInfo(RwbpType.R, damage));
		}
		else {
			// A true result means the interceptor handled the hit, so no damage is applied.
			if(damageEvent != null && damageEvent(target, damage)) {
				return;
			}
			target.TakeDamage(new DamageInfo(RwbpType.R, damage));
		}
	}

	public bool CheckRange(UnitModel target, float range) {
		float dist = target.GetMovableNode().GetDistanceDouble(this.movableNode);
		// The distance is compared against range squared, so range 3 accepts values up to 9.
		return dist <= range * range;
	}

	/// <summary>
	/// An item whose script has broken down is never attackable, and an item with no script always
	/// is.
	/// </summary>
	public virtual bool OnTryAttack() {
		if(script != null) {
			if(script.State == StandingItemScriptBase.StandingItemState.BREAKDOWN) { return false; }
			else { return script.IsAttackable(); }
		}
		else {
			return true;
		}
    }

	public StandingItemScriptBase.StandingItemState GetState() {
		if(script == null) {
			// Without a script, the state is derived purely from hp.
			if(this.hp <= 0) {
				return StandingItemScriptBase.StandingItemState.BREAKDOWN;
			}
			else {
				return StandingItemScriptBase.StandingItemState.DEFAULT;
			}
		}
		else {
			return script.State;
		}
	}

    public override bool IsAttackTargetable() {
		return OnTryAttack();
    }

    #region STATE

    public virtual void OnBreakDown() {
		if(script != null) {
			script.OnBreakDown();
		}
		// Deactivating the node stops further movement.
		movableNode.SetActive(false);
    }

	#endregion

	#region ATTACK_EFFECT

	public void SetDamageEvent(TakeDamageEvent e) {
		this.damageEvent = e;
	}

    #endregion


	public virtual void Reset() {
		// Restores hp only: a script that has broken down stays in BREAKDOWN.
		this.hp = maxHp;
	}

    #region 명령
    public void MoveToMovable(MovableObjectNode targetMovable) {
		MoveToMovable(targetMovable, true);
    }

	public void MoveToNode(MapNode targetNode) {
		MoveToNode(targetNode, true);
	}

	/// <summary>
	/// When resetCommand is true the whole queue is replaced; when false, this move goes to the
	/// front, ahead of queued commands.
	/// </summary>
	public void MoveToMovable(MovableObjectNode targetMovable, bool resetCommand) {

		if (resetCommand) {
			commandQueue.SetCommand(StandingCommand.MoveCommand(targetMovable));
		}
		else {
			commandQueue.AddFirst(StandingCommand.MoveCommand(targetMovable));
		}
		
	}

	public void MoveToNode(MapNode targetNode, bool resetCommand) {
		if (resetCommand) {
			commandQueue.SetCommand(StandingCommand.MoveCommand(targetNode));
		}
		else {
			commandQueue.AddFirst(StandingCommand.MoveCommand(targetNode));
		}
	}

	/// <summary>
	/// Overloads without resetCommand always replace the queue.
	/// </summary>
	public void MoveToMovable(MovableObjectNode targetMovable, StandingCommand.OnCommandEnd end) {
		MoveToMovable(targetMovable, true, end);
	}

	public void MoveToNode(MapNode targetNode, StandingCommand.OnCommandEnd end) {
		MoveToNode(targetNode, true, end);
	}

	public void MoveToMovable(MovableObjectNode targetMovable, bool resetCommand, StandingCommand.OnCommandEnd end) {
		if (resetCommand) {
			commandQueue.SetCommand(StandingCommand.MoveCommand(targetMovable, end));
		}
		else {
			commandQueue.AddFirst(StandingCommand.MoveCommand(targetMovable, end));
		}
	}

	public void MoveToNode(MapNode targetNode, bool resetCommand, StandingCommand.OnCommandEnd end) {
		if (resetCommand) {
			commandQueue.SetCommand(StandingCommand.MoveCommand(targetNode, end));
		}
		else {
			commandQueue.AddFirst(StandingCommand.MoveCommand(targetNode, end));
		}
	}

	public void StopCommand() {
		commandQueue.Clear();
	}

	public StandingCommand GetCurrentCmd() {
		return commandQueue.GetCurrentCmd();
	}

	#endregion
}
