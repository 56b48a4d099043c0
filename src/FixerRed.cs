/*
 * Drives a fixer creature that chases units within 15, attacks at near or far range, and has
 * separate near and far skills with their own cooldowns. OnFixedUpdate stops while IsMovable
 * reports a motion delay, attack or skill, and otherwise attacks, chases or roams.
 * OnDamageTimeCalled, OnSkillEnd and OnAttackEnd apply damage and restart the motion delay and
 * cooldowns. Damage comes from the parallel arrays _dmgMin, _dmgMax and _dmgType, indexed by the
 * damage event number.
 */
using System.Collections.Generic;
using UnityEngine;

public class FixerRed : FixerCreature
{
	/// <summary>
	/// Index i matches the event in OnDamageTimeCalled; for example, i = 2 deals R damage of 14 to
	/// 17 to the nearest unit within 9. Index 6 is read only through LaserDamage.
	/// </summary>
	private static int[] _dmgMin = new int[7] { 5, 5, 14, 25, 25, 25, 70 };

	private static int[] _dmgMax = new int[7] { 6, 6, 17, 30, 30, 30, 100 };

	private static RwbpType[] _dmgType = new RwbpType[7]
	{
		RwbpType.R,
		RwbpType.R,
		RwbpType.R,
		RwbpType.R,
		RwbpType.R,
		RwbpType.R,
		RwbpType.R
	};

	private const float _motionDelayMin = 0.5f;

	private const float _motionDelayMax = 1f;

	private const float _skillCoolTimeMin_Near = 19f;

	private const float _skillCoolTimeMax_Near = 21f;

	private const float _skillInitCoolTimeMin_Near = 12f;

	private const float _skillInitCoolTimeMax_Near = 15f;

	private const float _skillCoolTimeMin_Far = 45f;

	private const float _skillCoolTimeMax_Far = 60f;

	private const float _skillInitCoolTimeMin_Far = 25f;

	private const float _skillInitCoolTimeMax_Far = 30f;

	private const float _recognizeRange = 15f;

	private const float _atkNearRange = 3f;

	private const float _atkNearDmgRange = 3.5f;

	private const float _atkFarRange = 8f;

	private const float _atkFarDmgRange = 9f;

	private const float _skillNearDmgRange = 5f;

	private UnitModel moveTarget;

	private FixerRedAnim _animScript;

	private Timer motionDelayTimer = new Timer();

	/// <summary>
	/// A running cooldown timer means that skill is unavailable. OnViewInit starts the two timers
	/// at 12 to 15 for the near skill and 25 to 30 for the far skill.
	/// </summary>
	private Timer skillCoolTimer_Near = new Timer();

	private Timer skillCoolTimer_Far = new Timer();

	private static float motionDelay => Random.Range(0.5f, 1f);

	private static float skillCoolTime_Near => Random.Range(19f, 21f);

	private static float skillInitCoolTime_Near => Random.Range(12f, 15f);

	private static float skillCoolTime_Far => Random.Range(45f, 60f);

	private static float skillInitCoolTime_Far => Random.Range(25f, 30f);

	public static DamageInfo LaserDamage => new DamageInfo(_dmgType[6], _dmgMin[6], _dmgMax[6]);

	public FixerRedAnim animScript
	{
		get
		{
			if (_animScript == null)
			{
				_animScript = Unit.animTarget as FixerRedAnim;
			}
			return _animScript;
		}
	}

	public override void OnViewInit(CreatureUnit unit)
	{
		base.OnViewInit(unit);
		animScript.SetScript(this);
		skillCoolTimer_Near.StartTimer(skillInitCoolTime_Near);
		skillCoolTimer_Far.StartTimer(skillInitCoolTime_Far);
	}

	public override bool OnAfterSuppressed()
	{
		OnDie();
		return false;
	}

	public override void OnFixedUpdate(CreatureModel creature)
	{
		base.OnFixedUpdate(creature);
		if (model.hp <= 0f)
		{
			return;
		}
		if (!IsMovable())
		{
			StopMovement();
			// Cooldowns keep advancing while the creature is blocked, and the started checks leave
			// an idle timer alone.
			if (skillCoolTimer_Near.started)
			{
				skillCoolTimer_Near.RunTimer();
			}
			if (skillCoolTimer_Far.started)
			{
				skillCoolTimer_Far.RunTimer();
			}
			return;
		}
		UnitModel nearest = GetNearest(15f, isSign: false);
		if (nearest != null)
		{
			if (skillCoolTimer_Near.started)
			{
				skillCoolTimer_Near.RunTimer();
			}
			if (skillCoolTimer_Far.started)
			{
				skillCoolTimer_Far.RunTimer();
			}
			UnitModel nearest2 = GetNearest(8f, isSign: false);
			UnitModel nearest3 = GetNearest(3f, isSign: false);
			// Within 3 the near attack wins over the far attack at 8; beyond 8 the creature only
			// chases.
			if (nearest3 != null)
			{
				PrepareAttack(nearest3);
				AttackStart(isNear: true);
				return;
			}
			if (nearest2 != null)
			{
				PrepareAttack(nearest2);
				AttackStart(isNear: false);
				return;
			}
			// The move order is not reissued while the same target is still being chased.
			if (moveTarget != null && moveTarget == nearest)
			{
				return;
			}
			moveTarget = nearest;
			model.MoveToMovable(moveTarget.GetMovableNode());
			return;
		}
		// With no unit within 15, a chase is dropped and the creature roams once its target leaves
		// the passage or can't be attacked.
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
		if (movable.InElevator())
		{
			animScript.OnStop();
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

	private void PrepareAttack(UnitModel target)
	{
		StopMovement();
		movable.SetDirection(GetTargetDirection(target));
	}

	private void SkillStart(bool isNear)
	{
		animScript.OnSkillStart(isNear);
	}

	public void OnSkillEnd(bool isNear)
	{
		motionDelayTimer.StartTimer(motionDelay);
		// Only the cooldown of the skill that just ended restarts: 19 to 21 for the near skill, 45
		// to 60 for the far skill.
		if (isNear)
		{
			skillCoolTimer_Near.StartTimer(skillCoolTime_Near);
		}
		else
		{
			skillCoolTimer_Far.StartTimer(skillCoolTime_Far);
		}
	}

	private void AttackStart(bool isNear)
	{
		bool flag = false;
		// An available far skill takes priority and forces isNear to false, so even a unit at 2
		// draws the far skill. The near skill needs a near attack and an idle near cooldown.
		if (!skillCoolTimer_Far.started)
		{
			flag = true;
			isNear = false;
		}
		else if (isNear && !skillCoolTimer_Near.started)
		{
			flag = true;
		}
		if (flag)
		{
			SkillStart(isNear);
		}
		else
		{
			animScript.OnAttackStart(isNear);
		}
	}

	public void OnAttackEnd()
	{
		motionDelayTimer.StartTimer(motionDelay);
	}

	public void OnDamageTimeCalled(int i)
	{
		List<UnitModel> list = new List<UnitModel>();
		UnitModel unitModel = null;
		switch (i)
		{
		case 0:
		case 1:
			// Near and far hits strike only the nearest unit. Events 3 to 5 strike every unit
			// within 5, and events 4 and 5 pass isSign false.
			unitModel = GetNearest(3.5f);
			if (unitModel != null)
			{
				list.Add(unitModel);
			}
			break;
		case 2:
			unitModel = GetNearest(9f);
			if (unitModel != null)
			{
				list.Add(unitModel);
			}
			break;
		case 3:
			list = GetTargets(5f);
			break;
		case 4:
		case 5:
			list = GetTargets(5f, isSign: false);
			break;
		}
		// Any i not listed, including 6, leaves the list empty and returns here.
		if (list.Count <= 0)
		{
			return;
		}
		foreach (UnitModel item in list)
		{
			DamageInfo damage = GetDamage(i);
			item.TakeDamage(model, damage);
			DamageParticleEffect.Invoker(item, damage.type, model);
		}
	}

	private DamageInfo GetDamage(int i)
	{
		DamageInfo result = new DamageInfo(_dmgType[i], _dmgMin[i], _dmgMax[i]);
		return result;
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
		// A running motion delay is advanced only here, so it counts down only while it blocks.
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
}
