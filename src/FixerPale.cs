/*
 * Drives a fixer creature that fights nearby units, uses a skill on a cooldown and teleports to
 * distant workers. OnFixedUpdate does nothing while IsMovable reports a motion delay, attack,
 * skill or teleport wind-up. Otherwise it attacks anything within range, chases, roams or starts a
 * teleport. The public callbacks apply damage, restart timers and reset _phase. While _phase is
 * TELEPORTING the creature cannot be damaged, suppressed or sensed in a passage.
 */
using System.Collections.Generic;
using UnityEngine;

public class FixerPale : FixerCreature
{
	private enum Phase
	{
		DEFAULT,
		TELEPORTING
	}

	private const float _motionDelayMin = 0.5f;

	private const float _motionDelayMax = 1f;

	private const float _skillCoolTimeMin = 17f;

	private const float _skillCoolTimeMax = 19f;

	private const float _skillInitCoolTimeMin = 12f;

	private const float _skillInitCoolTimeMax = 15f;

	private const float _teleportCoolTimeMin = 25f;

	private const float _teleportCoolTimeMax = 35f;

	private const float _teleportDelayMin = 3.5f;

	private const float _teleportDelayMax = 5f;

	private const int _atkFarDmgMin = 8;

	private const int _atkFarDmgMax = 9;

	private const RwbpType _atkFarType = RwbpType.P;

	private const int _skillDmgMin_1st = 15;

	private const int _skillDmgMax_1st = 25;

	private const RwbpType _skillType_1st = RwbpType.P;

	private const int _skillDmgMin_2nd = 15;

	private const int _skillDmgMax_2nd = 25;

	private const RwbpType _skillType_2nd = RwbpType.P;

	private const int _atkNearDmgMin_1st = 5;

	private const int _atkNearDmgMax_1st = 6;

	private const RwbpType _atkNearType_1st = RwbpType.P;

	private const int _atkNearDmgMin_2nd = 2;

	private const int _atkNearDmgMax_2nd = 4;

	private const RwbpType _atkNearType_2nd = RwbpType.P;

	private const int _atkNearDmgMin_3rd = 2;

	private const int _atkNearDmgMax_3rd = 4;

	private const RwbpType _atkNearType_3rd = RwbpType.P;

	private const int _atkNearDmgMin_4th = 2;

	private const int _atkNearDmgMax_4th = 4;

	private const RwbpType _atkNearType_4th = RwbpType.P;

	private const int _atkNearDmgMin_5th = 2;

	private const int _atkNearDmgMax_5th = 4;

	private const RwbpType _atkNearType_5th = RwbpType.P;

	private const int _atkNearDmgMin_6th = 2;

	private const int _atkNearDmgMax_6th = 4;

	private const RwbpType _atkNearType_6th = RwbpType.P;

	private const int _atkNearDmgMin_7th = 10;

	private const int _atkNearDmgMax_7th = 12;

	private const RwbpType _atkNearType_7th = RwbpType.P;

	private const int _dSceneDmgMin = 50;

	private const int _dSceneDmgMax = 70;

	private const RwbpType _dSceneDmgType = RwbpType.P;

	private const float _recognizeRange = 15f;

	private const float _skillDmgRange = 9f;

	private const float _atkFarRange = 15f;

	private const float _atkFarDmgRange = 16f;

	private const float _atkNearRange = 3f;

	private const float _atkNearDmgRange = 3.5f;

	private const float _dSceneDmgRange = 2f;

	/// <summary>
	/// This array is built once when the type initializes, and its order matches the event index i
	/// in OnDamageCalled: 0 is the far attack, 1 and 2 are the skill hits, 3 to 9 are the seven
	/// near hits, and 10 is dScene.
	/// </summary>
	private static DamageInfo[] dmgs = new DamageInfo[11]
	{
		atkFarDmg,
		skillDmg_1st,
		skillDmg_2nd,
		atkNearDmg_1st,
		atkNearDmg_2nd,
		atkNearDmg_3rd,
		atkNearDmg_4th,
		atkNearDmg_5th,
		atkNearDmg_6th,
		atkNearDmg_7th,
		dSceneDmg
	};

	/// <summary>
	/// Set to TELEPORTING by TeleportStart and back to DEFAULT only by a failed Teleport or by
	/// OnAttackEnd. While it is set, the four override checks below return false and AttackStart
	/// won't pick the skill.
	/// </summary>
	private FixerPale.Phase _phase;

	/// <summary>
	/// Holds the unit being chased. MakeMovement and StopMovement clear it, and OnFixedUpdate
	/// compares against it so it does not reissue the same move order.
	/// </summary>
	private UnitModel moveTarget;

	private FixerPaleAnim _animScript;

	/// <summary>
	/// A running motionDelayTimer freezes the creature in IsMovable, and a running skillCoolTimer
	/// means the skill is unavailable.
	/// </summary>
	private Timer motionDelayTimer = new Timer();

	private Timer skillCoolTimer = new Timer();

	private Timer teleportCoolTimer = new Timer();

	private Timer teleportDelayTimer = new Timer();

	private static float motionDelay => Random.Range(0.5f, 1f);

	private static float skillCoolTime => Random.Range(17f, 19f);

	private static float skillInitCoolTime => Random.Range(12f, 15f);

	private static float teleportCoolTime => Random.Range(25f, 35f);

	private static float teleportDelay => Random.Range(3.5f, 5f);

	public FixerPaleAnim animScript
	{
		get
		{
			// Caches Unit.animTarget as a FixerPaleAnim. If it is not one, the field stays null
			// and the cast is retried on the next read.
			if (_animScript == null)
			{
				_animScript = Unit.animTarget as FixerPaleAnim;
			}
			return _animScript;
		}
	}

	private static DamageInfo atkFarDmg => new DamageInfo(RwbpType.P, 8, 9);

	private static DamageInfo skillDmg_1st => new DamageInfo(RwbpType.P, 15, 25);

	private static DamageInfo skillDmg_2nd => new DamageInfo(RwbpType.P, 15, 25);

	private static DamageInfo atkNearDmg_1st => new DamageInfo(RwbpType.P, 5, 6);

	private static DamageInfo atkNearDmg_2nd => new DamageInfo(RwbpType.P, 2, 4);

	private static DamageInfo atkNearDmg_3rd => new DamageInfo(RwbpType.P, 2, 4);

	private static DamageInfo atkNearDmg_4th => new DamageInfo(RwbpType.P, 2, 4);

	private static DamageInfo atkNearDmg_5th => new DamageInfo(RwbpType.P, 2, 4);

	private static DamageInfo atkNearDmg_6th => new DamageInfo(RwbpType.P, 2, 4);

	private static DamageInfo atkNearDmg_7th => new DamageInfo(RwbpType.P, 10, 12);

	private static DamageInfo dSceneDmg => new DamageInfo(RwbpType.P, 50, 70);

	public override bool CanTakeDamage(UnitModel attacker, DamageInfo dmg)
	{
		if (base.CanTakeDamage(attacker, dmg))
		{
			return _phase != Phase.TELEPORTING;
		}
		return false;
	}

	public override bool IsSuppressable()
	{
		if (base.IsSuppressable())
		{
			return _phase != Phase.TELEPORTING;
		}
		return false;
	}

	public override bool IsAutoSuppressable()
	{
		if (base.IsAutoSuppressable())
		{
			return _phase != Phase.TELEPORTING;
		}
		return false;
	}

	public override bool IsSensoredInPassage()
	{
		if (base.IsSensoredInPassage())
		{
			return _phase != Phase.TELEPORTING;
		}
		return false;
	}

	public override bool OnAfterSuppressed()
	{
		OnDie();
		return false;
	}

	public override void OnViewInit(CreatureUnit unit)
	{
		base.OnViewInit(unit);
		animScript.SetScript(this);
		// The first skill becomes available after 12 to 15 and the first teleport check comes
		// after 25 to 35, instead of after the regular cooldowns.
		skillCoolTimer.StartTimer(skillInitCoolTime);
		teleportCoolTimer.StartTimer(teleportCoolTime);
	}

	public override void OnFixedUpdate(CreatureModel creature)
	{
		base.OnFixedUpdate(creature);
		if (model.hp <= 0f)
		{
			return;
		}
		// While the creature is blocked, the skill cooldown still advances and any movement is
		// cancelled.
		if (!IsMovable())
		{
			skillCoolTimer.RunTimer();
			StopMovement();
			return;
		}
		UnitModel nearest = GetNearest(15f, isSign: false);
		if (nearest != null)
		{
			// The skill cooldown advances only here and in the blocked branch above, never while
			// the creature roams.
			skillCoolTimer.RunTimer();
			UnitModel nearest2 = GetNearest(15f, isSign: false);
			UnitModel nearest3 = GetNearest(3f, isSign: false);
			// Within 3 a near attack is chosen over the far attack, and AttackStart may turn
			// either one into the skill.
			if (nearest3 != null)
			{
				StopMovement();
				movable.SetDirection(GetTargetDirection(nearest3));
				AttackStart(isNear: true);
			}
			else if (nearest2 != null)
			{
				StopMovement();
				movable.SetDirection(GetTargetDirection(nearest2));
				AttackStart(isNear: false);
			}
			else
			{
				animScript.SetAttackEnd();
				// The move order is not reissued while the same target is still being chased.
				if (moveTarget != null && moveTarget == nearest)
				{
					return;
				}
				moveTarget = nearest;
				model.MoveToMovable(moveTarget.GetMovableNode());
			}
			return;
		}
		animScript.SetAttackEnd();
		// A chase is dropped and the creature roams when the target has left every passage, is in
		// another passage, or can't be attacked.
		if (moveTarget != null)
		{
			if (moveTarget.GetMovableNode().currentPassage == null)
			{
				MakeMovement();
			}
			else if (moveTarget.GetMovableNode().currentPassage != currentPassage)
			{
				MakeMovement();
			}
			else if (!moveTarget.IsAttackTargetable())
			{
				MakeMovement();
			}
		}
		// The teleport cooldown advances only in this branch, when no unit is within 15 and the
		// creature isn't in an elevator.
		if (movable.InElevator())
		{
			animScript.OnStop();
		}
		else if (teleportCoolTimer.RunTimer())
		{
			if (GetTeleportTarget() != null)
			{
				TeleportStart();
			}
			// The cooldown restarts even when no target exists, so a failed check waits a full 25
			// to 35 before the next try.
			teleportCoolTimer.StartTimer(teleportCoolTime);
		}
		else if (!movable.IsMoving())
		{
			MakeMovement();
		}
		else
		{
			animScript.OnMove();
		}
	}

	public void OnDamageCalled(int i)
	{
		// An i outside 0 to 10 matches no case, leaves the list empty and returns before dmgs is
		// indexed.
		List<UnitModel> list = new List<UnitModel>();
		switch (i)
		{
		case 0:
		{
			UnitModel nearest2 = GetNearest(16f);
			if (nearest2 != null)
			{
				list.Add(nearest2);
			}
			break;
		}
		case 1:
		case 2:
			// Skill hits strike every target within 9, while far and near attacks strike only the
			// nearest one.
			list = new List<UnitModel>(GetTargets(9f));
			break;
		case 3:
		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
		case 9:
		{
			UnitModel nearest = GetNearest(3.5f);
			if (nearest != null)
			{
				list.Add(nearest);
			}
			break;
		}
		case 10:
			list = new List<UnitModel>(GetTargets(2f));
			break;
		}
		if (list.Count <= 0)
		{
			return;
		}
		foreach (UnitModel item in list)
		{
			item.TakeDamage(model, dmgs[i]);
			DamageParticleEffect.Invoker(item, dmgs[i].type, model);
		}
	}

	private void SkillStart()
	{
		animScript.OnSkillStart();
	}

	public void OnSkillEnd()
	{
		motionDelayTimer.StartTimer(motionDelay);
		skillCoolTimer.StartTimer(skillCoolTime);
	}

	private void AttackStart(bool isNear)
	{
		// The skill fires when its cooldown isn't running and no teleport is in progress;
		// otherwise a normal near or far attack plays.
		if (!skillCoolTimer.started && _phase == Phase.DEFAULT)
		{
			SkillStart();
		}
		else
		{
			animScript.OnAttackStart(isNear);
		}
	}

	/// <summary>
	/// Chains straight into another attack if a target remains within 3 or 15. It then still starts
	/// the motion delay and resets the phase through OnAttackEnd.
	/// </summary>
	public void OnAttackFarEnd()
	{
		UnitModel nearest = GetNearest(15f, isSign: false);
		UnitModel nearest2 = GetNearest(3f, isSign: false);
		if (nearest2 != null)
		{
			StopMovement();
			movable.SetDirection(GetTargetDirection(nearest2));
			AttackStart(isNear: true);
		}
		else if (nearest != null)
		{
			StopMovement();
			movable.SetDirection(GetTargetDirection(nearest));
			AttackStart(isNear: false);
		}
		else
		{
			animScript.SetAttackEnd();
		}
		OnAttackEnd();
	}

	public void OnAttackEnd()
	{
		motionDelayTimer.StartTimer(motionDelay);
		_phase = Phase.DEFAULT;
	}

	private void TeleportStart()
	{
		// The phase is set first, so the creature is immune as soon as the wind-up begins.
		// Teleport runs when teleportDelayTimer.RunTimer returns true in IsMovable.
		_phase = Phase.TELEPORTING;
		teleportDelayTimer.StartTimer(teleportDelay);
		animScript.OnTeleportStart();
	}

	public void Teleport()
	{
		// The target is chosen again, because workers may have moved during the 3.5 to 5 delay.
		WorkerModel teleportTarget = GetTeleportTarget();
		if (teleportTarget == null)
		{
			_phase = Phase.DEFAULT;
		}
		else
		{
			MovableObjectNode movableNode = teleportTarget.GetMovableNode();
			if (movableNode != null)
			{
				// The target is slowed before the creature lands on its node. After a successful
				// teleport, _phase stays TELEPORTING in this method.
				teleportTarget.AddUnitBuf(new FixerPaleSlowBuf());
				movable.SetCurrentEdge(movableNode);
			}
			else
			{
				_phase = Phase.DEFAULT;
			}
		}
		animScript.OnTeleport();
	}

	private void MakeMovement()
	{
		moveTarget = null;
		MapNode creatureRoamingPoint = MapGraph.instance.GetCreatureRoamingPoint();
		model.MoveToNode(creatureRoamingPoint);
		animScript.OnMove();
	}

	private void StopMovement()
	{
		moveTarget = null;
		movable.StopMoving();
		animScript.OnStop();
	}

	private bool IsMovable()
	{
		// Each check below blocks the creature. A running motion delay is advanced only here, so
		// it counts down only while it blocks.
		if (motionDelayTimer.started)
		{
			motionDelayTimer.RunTimer();
			return false;
		}
		if (IsAttacking())
		{
			return false;
		}
		if (IsInSkill())
		{
			return false;
		}
		// IsTeleporting asks the animation script, not _phase. The delay counts down only when
		// nothing above blocks, and Teleport fires on the step RunTimer returns true.
		if (IsTeleporting())
		{
			if (teleportDelayTimer.RunTimer())
			{
				Teleport();
			}
			return false;
		}
		return true;
	}

	private bool IsAttacking()
	{
		return animScript.IsAttacking();
	}

	private bool IsInSkill()
	{
		return animScript.IsInSkill();
	}

	private bool IsTeleporting()
	{
		return animScript.IsTeleporting();
	}

	private WorkerModel GetTeleportTarget()
	{
		// Eligible agents and officers are sorted by whether they are in this passage (list,
		// list2) or elsewhere (list3, list4). The first non-empty list of list3, list4, list and
		// list2 is used, so workers in other passages come first and agents come before officers.
		List<WorkerModel> list = new List<WorkerModel>();
		List<WorkerModel> list2 = new List<WorkerModel>();
		List<WorkerModel> list3 = new List<WorkerModel>();
		List<WorkerModel> list4 = new List<WorkerModel>();
		WorkerModel workerModel = null;
		foreach (AgentModel agent in AgentManager.instance.GetAgentList())
		{
			if (!CheckTeleportCondition(agent))
			{
				continue;
			}
			if (agent.GetMovableNode().currentPassage == currentPassage)
			{
				list.Add(agent);
				continue;
			}
			list3.Add(agent);
		}
		foreach (OfficerModel officer in OfficerManager.instance.GetOfficerList())
		{
			if (!CheckTeleportCondition(officer))
			{
				continue;
			}
			if (officer.GetMovableNode().currentPassage == currentPassage)
			{
				list2.Add(officer);
				continue;
			}
			list4.Add(officer);
		}
		if (list3.Count > 0)
		{
			workerModel = GetTargetAgent(list3);
		}
		else if (list4.Count > 0)
		{
			// The int overload of Random.Range excludes its maximum, so the index is always valid.
			workerModel = list4[Random.Range(0, list4.Count)];
		}
		else if (list.Count > 0)
		{
			workerModel = GetTargetAgent(list);
		}
		else if (list2.Count > 0)
		{
			workerModel = list2[Random.Range(0, list2.Count)];
		}
		return workerModel;
	}

	private bool CheckTeleportCondition(WorkerModel worker)
	{
		// Rejects dead or untargetable workers, agents using a skill, and workers outside a
		// passage or in an elevator.
		AgentModel agentModel = worker as AgentModel;
		if (worker.IsDead())
		{
			return false;
		}
		if (!worker.IsAttackTargetable())
		{
			return false;
		}
		if (agentModel != null && agentModel.currentSkill != null)
		{
			return false;
		}
		if (worker.GetMovableNode().currentPassage == null)
		{
			return false;
		}
		if (worker.GetMovableNode().InElevator())
		{
			return false;
		}
		return true;
	}

	private WorkerModel GetTargetAgent(List<WorkerModel> agents)
	{
		// Returns the highest-level agent and keeps the first one on ties; for example, levels 2,
		// 4, 4 give the first level-4 agent. Because num starts at 0, a list whose levels are all
		// 0 or below yields null.
		AgentModel result = null;
		if (agents.Count <= 0)
		{
			return null;
		}
		AgentModel agentModel = null;
		int num = 0;
		// The foreach casts each entry to AgentModel. This holds because both callers pass lists
		// filled only from AgentManager's agent list.
		foreach (AgentModel agent in agents)
		{
			int level = agent.level;
			if (level > num)
			{
				agentModel = agent;
				num = level;
			}
		}
		result = agentModel;
		return result;
	}
}
