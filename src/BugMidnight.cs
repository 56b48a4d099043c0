/*
 * Moves a large bug through a loop of burrowing, resurfacing and spawning. The fixed update and
 * the animation callbacks pass control back and forth through the shared _phase field. OnViewInit
 * starts it underground by calling OnDisappear, which relocates it and arms a 3–5 second delay;
 * Appear then plays the surfacing animation, and OnAppear arms the burrow and spawn timers.
 * Spawning and burrowing each hand off to animations, which later call Spawn, OnSpawnEnd or
 * OnDisappear. Surfacing damage comes through InvokeAppearDamage, and dead victims go to the
 * animation script.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BugMidnight : BugOrdealCreature
{
	private const float _teleportCoolTimeMin = 25f;

	private const float _teleportCoolTimeMax = 30f;

	private const float _teleportDelayMin = 3f;

	private const float _teleportDelayMax = 5f;

	private const float _spawnChildDelayMin = 15f;

	private const float _spawnChildDelayMax = 20f;

	private const float appearBugTime = 3f;

	/// <summary>
	/// Runs only while the bug is in Moving; when it fires, the bug burrows even if a spawn is also
	/// due.
	/// </summary>
	private Timer teleportCoolTimer = new Timer();

	private Timer teleportDelayTimer = new Timer();

	private Timer spawnChildDelayTimer = new Timer();

	private Timer appearBugTimer = new Timer();

	/// <summary>
	/// Set when spawnChildDelayTimer fires and cleared on every appear, burrow and spawn start, so
	/// each surfacing allows at most one spawn per timer run.
	/// </summary>
	private bool canSpawn;

	private const int _damageMin = 500;

	private const int _damageMax = 500;

	private RwbpType dmgType = RwbpType.R;

	private const float _damageRange = 8.5f;

	private BugMidnightAnim _animScript;

	private const int _spawnMax = 7;

	public const int _spawnOnce = 2;

	/// <summary>
	/// Children made by Spawn; its size is the only thing that limits further spawning.
	/// </summary>
	private List<BugOrdealCreature> spawns = new List<BugOrdealCreature>();

	private static float teleportCoolTime
	{
		get
		{
			return UnityEngine.Random.Range(25f, 30f);
		}
	}

	private static float teleportDelay
	{
		get
		{
			return UnityEngine.Random.Range(3f, 5f);
		}
	}

	private static float spawnChildDelay
	{
		get
		{
			return UnityEngine.Random.Range(15f, 20f);
		}
	}

	private static int dmg
	{
		get
		{
			// The integer overload of Random.Range excludes its upper bound, so this always
			// returns 500.
			return UnityEngine.Random.Range(500, 501);
		}
	}

	public BugMidnightAnim animScript
	{
		get
		{
			if (_animScript == null)
			{
				_animScript = (base.Unit.animTarget as BugMidnightAnim);
			}
			return _animScript;
		}
	}

	public override void OnViewInit(CreatureUnit unit)
	{
		base.OnViewInit(unit);
		animScript.SetScript(this);
		animScript.SetAnimation(BugMidnight.AnimationState.DEFAULT_UNDER);
		// Runs the burrow step at once, so the bug begins underground in ReadyToTeleport with a
		// relocation already done.
		OnDisappear();
	}

	public override bool OnAfterSuppressed()
	{
		OnDie();
		// Calls OnDie directly and returns false instead of leaving the outcome to the base
		// behaviour.
		return false;
	}

	public override bool CanTakeDamage(UnitModel attacker, DamageInfo dmg)
	{
		return base.CanTakeDamage(attacker, dmg) && this._phase != BugOrdealCreature.BugPhase.ReadyToTeleport; //Normal check, and current state should not be teleporting state
	}

	public override bool IsAttackTargetable()
	{
		return base.IsAttackTargetable() && this._phase != BugOrdealCreature.BugPhase.ReadyToTeleport; //Same as above
	}

	public override bool IsAutoSuppressable()
	{
		return base.IsAutoSuppressable() && this._phase != BugOrdealCreature.BugPhase.ReadyToTeleport;
	}

	public override bool IsSuppressable()
	{
		return base.IsSuppressable() && this._phase != BugOrdealCreature.BugPhase.ReadyToTeleport;
	}

	public override bool IsSensoredInPassage()
	{
		return base.IsSensoredInPassage() && this._phase != BugOrdealCreature.BugPhase.ReadyToTeleport;
	}

	public override void OnFixedUpdate(CreatureModel creature)
	{
		base.OnFixedUpdate(creature);
		// A dead bug neither advances timers nor changes phase.
		if (model.hp <= 0f)
		{
			return;
		}
		if (_phase != BugOrdealCreature.BugPhase.Moving) //If not default
		{
			model.CheckNearWorkerEncounting(); //Near workers
		}
		// OnAppear stops this timer. If that callback has not arrived within 3 seconds of Appear,
		// this branch forces the Moving phase anyway.
		if (appearBugTimer.RunTimer())
		{
			this._phase = BugOrdealCreature.BugPhase.Moving;
			animScript.OnAppearEnd();
		}
		switch (this._phase)
		{
			case BugOrdealCreature.BugPhase.ReadyToTeleport:
				FixedUpdateReadyToTelePort();
				break;
			case BugOrdealCreature.BugPhase.Teleporting:
				FixedUpdateTelePorting();
				break;
			case BugOrdealCreature.BugPhase.Spawning:
				FixedUpdateSpawning();
				break;
			case BugOrdealCreature.BugPhase.Moving: //Normal
				FixedUpdateDefault();
				break;
		}
	}

	private void FixedUpdateReadyToTelePort()
	{
		if (teleportDelayTimer.RunTimer()) //Time to come by!
		{
			Appear();
		}
	}

	/// <summary>
	/// Teleporting and Spawning wait here with no work until an animation callback changes _phase.
	/// </summary>
	private void FixedUpdateTelePorting()
	{
	}

	private void FixedUpdateSpawning()
	{
	}

	private void FixedUpdateDefault()
	{
		if (teleportCoolTimer.RunTimer()) //Go away
		{
			DisAppear();
		}
		else
		{
			if (spawnChildDelayTimer.RunTimer())
			{
				this.canSpawn = true;
			}
			if (this.CheckSpawnCondition())
			{
				StartSpawn();
			}
		}
	}

	private bool CheckSpawnCondition()
	{
		// Allows a new spawn only while the list holds five or fewer children; Spawn applies its
		// own limit of seven.
		return canSpawn && !(spawns.Count > 5);
	}

	private MapNode GetTargetNode()
	{
		Sefira[] openedAreaList = PlayerModel.instance.GetOpenedAreaList(); //Get opened areas
		List<PassageObjectModel> list = new List<PassageObjectModel>();
		List<PassageObjectModel> list2 = new List<PassageObjectModel>();
		PassageObjectModel passageObjectModel = null;
		MapNode result = null;
		foreach (Sefira sefira in openedAreaList)
		{
			// Skips the department the bug is in now, so it always surfaces somewhere else.
			if (sefira == SefiraManager.instance.GetSefira(currentPassage.GetSefiraName())) //Current sefira
			{
				continue;
			}
			PassageObjectModel sefiraPassage = MapGraph.instance.GetSefiraPassage(sefira.indexString);
			// Tiphereth departments use the second depart passage instead of the one found by
			// index string.
			if (sefira.name == "Tiphereth2")
			{
				sefiraPassage = sefira.departPassageList[1];
			}
			else if (sefira.name == "Tiphereth1" || sefira.name == "Tiphereth")
			{
				sefiraPassage = sefira.departPassageList[1];
			}
			foreach (MovableObjectNode enteredTarget in sefiraPassage.GetEnteredTargets())
			{
				WorkerModel workerModel = enteredTarget.GetUnit() as WorkerModel; //Employees
				if (workerModel != null && !workerModel.IsDead())
				{
					list2.Add(sefiraPassage);
					break;
				}
			}
			list.Add(sefiraPassage);
		}
		// When no department has a living worker, every other opened department is a candidate.
		// With none at all the result is null.
		if (list2.Count <= 0)
		{
			list2 = list;
		}
		if (list2.Count > 0)
		{
			passageObjectModel = list2[UnityEngine.Random.Range(0, list2.Count)];
		}
		if (passageObjectModel != null)
		{
			result = passageObjectModel.centerNode;
		}
		return result;
	}

	private void Appear()
	{
		_phase = BugPhase.Teleporting;
		animScript.OnAppear();
		appearBugTimer.StartTimer(BugMidnight.appearBugTime); //Spawn time
	}

	public void OnAppear() //Invoked by animations
	{
		// Stops appearBugTimer so its forced switch to Moving does not fire later.
		_phase = BugPhase.Moving;
		appearBugTimer.StopTimer();
		canSpawn = false;
		spawnChildDelayTimer.StartTimer(BugMidnight.spawnChildDelay);
		teleportCoolTimer.StartTimer(BugMidnight.teleportCoolTime);
	}

	private void DisAppear()
	{
		canSpawn = false;
		_phase = BugPhase.Teleporting;
		animScript.OnDisappear();
	}

	public void OnDisappear() //Invoked by animations
	{
		_phase = BugPhase.ReadyToTeleport;
		MapNode mapNode = null;
		BugMidnightOrdeal bugMidnightOrdeal = _ordealScript as BugMidnightOrdeal; //Get ordeal data
		if (bugMidnightOrdeal != null)
		{
			mapNode = bugMidnightOrdeal.GetTargetNode();
			// Whether or not a node is found, the delay timer still starts, so the bug always
			// resurfaces.
			if (mapNode != null) //If a proper node was not found, midnight will not move
			{
				bugMidnightOrdeal.OnTeleport(mapNode, this);
				model.SetCurrentNode(mapNode);
			}
		}
		teleportDelayTimer.StartTimer(BugMidnight.teleportDelay); //Time to come again
	}

	private void StartSpawn()
	{
		canSpawn = false;
		_phase = BugPhase.Spawning;
		animScript.OnSpawn();
	}

	public void Spawn(int spawnCount) //Called by animations
	{
		// Checked on every call, so a spawn animation that asks for several children stops adding
		// them once seven exist.
		if (spawns.Count >= 7) //Maximum of 7 spawns
		{
			return;
		}
		List<MapNode> tempNodeList = new List<MapNode>(currentPassage.GetNodeList());
		// After sorting by X, the first and last nodes are the two ends of the passage.
		tempNodeList.Sort(MapNode.CompareByX);
		MapNode attckNode;
		UnitDirection targetDirection;
		// Odd counts face left toward the first node and even counts face right toward the last.
		// For example, counts 1 and 2 send one child to each end.
		if (spawnCount % 2 == 1) //defines whether the child appears left or right
		{
			targetDirection = UnitDirection.LEFT;
			attckNode = tempNodeList[0];
		}
		else
		{
			targetDirection = UnitDirection.RIGHT;
			attckNode = tempNodeList[tempNodeList.Count - 1];
		}
		// The child is created at the bug's own node and then walks toward its attack node.
		BugOrdealCreature creature = _ordealScript.MakeOrdealCreature(OrdealLevel.DUSK, movable.currentNode, this, new UnitDirection[]
		{
			targetDirection
		});
		BugDusk bugDusk = creature as BugDusk;
		bugDusk.SetAttackNode(attckNode);
		bugDusk.Init();
		bugDusk.animScript.SetAnimation(BugDusk.AnimationState.MADE_BY_THIRD);
		spawns.Add(creature);
	}

	public void OnSpawnEnd()
	{
		_phase = BugPhase.Moving;
	}

	public void InvokeAppearDamage()
	{
		GiveDamageInRange(BugMidnight._damageRange);
	}

	public void GiveDamageInRange(float range)
	{
		List<MovableObjectNode> enteredTargets = new List<MovableObjectNode>(currentPassage.GetEnteredTargets(movable));
		List<MovableObjectNode> list = new List<MovableObjectNode>();
		// The range is squared before comparing with GetDistanceDouble: 8.5 becomes 72.25.
		float num = range * range;
		foreach (MovableObjectNode movableObjectNode in enteredTargets)
		{
			// Units that are not workers skip these checks and can still be hit if they are in
			// range.
			if (movableObjectNode.GetUnit() is WorkerModel)
			{
				WorkerModel workerModel = movableObjectNode.GetUnit() as WorkerModel;
				if (workerModel is AgentModel && !(workerModel as AgentModel).activated) //If agent and still not yet activated
				{
					// Inactive agents, dead workers and workers whose object is inactive are left
					// out of both the encounter and the damage.
					continue;
				}
				if (workerModel.IsDead())
				{
					continue;
				}
				if (!workerModel.GetWorkerUnit().gameObject.activeSelf)
				{
					continue;
				}
				workerModel.InitialEncounteredCreature(RiskLevel.WAW);
			}
			if (movable.GetDistanceDouble(movableObjectNode) <= num)
			{
				list.Add(movableObjectNode);
			}
		}
		List<WorkerModel> list2 = new List<WorkerModel>();
		foreach (MovableObjectNode movableObjectNode2 in list)
		{
			UnitModel unit = movableObjectNode2.GetUnit();
			// Every unit in range takes 500 R damage from this model.
			unit.TakeDamage(model, new DamageInfo(dmgType, (float)BugMidnight.dmg));
			if (unit is WorkerModel)
			{
				WorkerModel workerModel2 = unit as WorkerModel;
				if (workerModel2 is AgentModel && !(workerModel2 as AgentModel).activated) //If agent and still not yet activated
				{
					continue;
				}
				if (workerModel2.IsDead())
				{
					try
					{
						workerModel2.GetWorkerUnit().animChanger.ChangeAnimatorWithUniqueFace(WorkerSpine.AnimatorName.ScarecrowAgentDead, false);
						list2.Add(workerModel2);
					}
					catch (Exception ex)
					{
						Debug.LogError(ex);
					}
				}
			}
		}
		if (list2.Count > 0)
		{
			OnWorkerDead(list2);
		}
	}

	public void OnWorkerDead(List<WorkerModel> target)
	{
		List<BugMidnightAnim.AgentControl> list = new List<BugMidnightAnim.AgentControl>();
		Vector3 currentViewPosition = movable.GetCurrentViewPosition();
		Debug.Log(currentViewPosition);
		foreach (WorkerModel workerModel in target)
		{
			WorkerUnit workerUnit = workerModel.GetWorkerUnit();
			Vector3 currentViewPosition2 = workerModel.GetCurrentViewPosition();
			// Movement and rotation are blocked so the animation script alone positions the
			// corpse.
			workerUnit.blockMoving = true;
			workerUnit.blockRotation = true;
			BugMidnightAnim.AgentControl agentControl = new BugMidnightAnim.AgentControl();
			agentControl.targetWorker = workerModel;
			agentControl.targetWorkerUnit = workerUnit;
			agentControl.initalPosition = currentViewPosition2;
			agentControl.targetPosition = currentViewPosition;
			// Offsets run from the worker to the bug, with 2 added to y. A bug at (10, 0) and a
			// worker at (4, 1) give distance_x 6 and distance_y 1.
			float x = currentViewPosition.x - currentViewPosition2.x;
			agentControl.distance_y = currentViewPosition.y - currentViewPosition2.y + 2f;
			agentControl.distance_x = x;
			list.Add(agentControl);
		}
		animScript.StartDeadWorkerControl(list);
	}

	public override float GetRadius()
	{
		// Always 2.5, whatever the base class would return.
		return _radius;
	}

	public enum AnimationState
	{
		DEFAULT,
		APPEAR,
		DISAPPEAR,
		SPAWN,
		DEAD,
		DEFAULT_UNDER
	}

	private const float _radius = 2.5f;
}
