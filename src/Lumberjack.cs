/*
 * Drives a creature that stays contained until its qliphoth counter reaches zero, then seizes the
 * next worker entering its room, hides that worker and breaks out. OnReleaseWork lowers the
 * counter, OnEnterRoom starts the seizure, and OnFixedUpdate advances the escape and filter timers
 * that complete it. While escaped, UniqueEscape runs a per-tick priority chain of waiting, looting
 * corpses, attacking and roaming. The animation script calls the public hooks at points in its
 * clips, and those hooks set the motion delay and special cooldown that UniqueEscape reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Lumberjack : CreatureBase
{
	private const string _sound_escape = "escape";

	private const string _sound_default = "default";

	private const string _sound_atk1 = "atk1";

	private const string _sound_atk2 = "atk2";

	public const string _sound_special = "special";

	public const string _sound_dead1 = "dead1";

	public const string _sound_dead2 = "dead2";

	private const int _qliphothMax = 1;

	private const int _temperanceCondition = 3;

	private const int _defaultSpecialAtkProb = 20;

	private const int _skillProbPerAttackStack = 25;

	private const float _motionDelayTime = 1f;

	private const float _escapeTime = 5f;

	private const float _specialCoolTimeMax = 15f;

	private const float _specialCoolTimeMin = 8f;

	private static float _filterReadyTime = 0.5f;

	private static float _filterTime = 3f;

	private const int _attackDmgMin = 5;

	private const int _attackDmgMax = 10;

	private const int _specialDmgMin = 3;

	private const int _specialDmgMax = 4;

	private const int _specialSmashMin = 15;

	private const int _specialSmashMax = 20;

	private const int _healMin = 25;

	private const int _healMax = 35;

	private const float _attackRange = 4f;

	private const float _atkDmgRange = 4.5f;

	private const float _specialDmgRange = 4.5f;

	private const float _smashDmgRange = 5f;

	private const float _recognizeRange = 15f;

	private const float _lootRange = 1.5f;

	private AgentModel victim;

	private WorkerModel dead;

	/// <summary>
	/// Counts normal attacks since the last special attack, raising the special chance by 25 points
	/// each time; a special resets it to zero.
	/// </summary>
	private int attackStack;

	/// <summary>
	/// Runs for 1 second after an attack or loot ends, and while it is started UniqueEscape only
	/// stands still.
	/// </summary>
	private Timer motionDelayTimer = new Timer();

	private Timer escapeTimer = new Timer();

	private Timer filterReadyTimer = new Timer();

	private Timer filterTimer = new Timer();

	private Timer specialCoolTimer = new Timer();

	private SoundEffectPlayer defaultSound;

	private LumberjackAnim _animScript;

	private static float specialCoolTime => UnityEngine.Random.Range(8f, 15f);

	/// <summary>
	/// Unity's integer Range excludes its upper bound, so 11 gives damage from 5 to 10, matching
	/// the min and max constants; specialDmg, specialSmash and healRand follow the same rule.
	/// </summary>
	private static int attackDmg => UnityEngine.Random.Range(5, 11);

	private static int specialDmg => UnityEngine.Random.Range(3, 5);

	private static int specialSmash => UnityEngine.Random.Range(15, 21);

	private static int healRand => UnityEngine.Random.Range(25, 36);

	/// <summary>
	/// Fetched lazily from the unit's animTarget and cached; it stays null if the target is not a
	/// LumberjackAnim.
	/// </summary>
	public LumberjackAnim animScript
	{
		get
		{
			if (_animScript == null)
			{
				_animScript = base.Unit.animTarget as LumberjackAnim;
			}
			return _animScript;
		}
	}

	/// <summary>
	/// Returns the creature to its contained state. It leaves escapeTimer and the filter timers
	/// running, which is why OnStageEnd stops them before calling it.
	/// </summary>
	public override void ParamInit()
	{
		base.ParamInit();
		victim = null;
		dead = null;
		attackStack = 0;
		motionDelayTimer.StopTimer();
		animScript.Init();
		model.ResetQliphothCounter();
		RemoveDefaultSound();
	}

	public override void OnViewInit(CreatureUnit unit)
	{
		base.OnViewInit(unit);
		animScript.SetScript(this);
		ParamInit();
	}

	public override void OnEnterRoom(UseSkill skill)
	{
		base.OnEnterRoom(skill);
		// The seizure only happens when the counter is already spent as a worker enters, so the
		// worker caught is the one after the work that emptied it; invincible agents are skipped.
		if (model.qliphothCounter <= 0 && !skill.agent.invincible)
		{
			victim = skill.agent;
			victim.LoseControl();
			skill.CancelWork();
			animScript.EscapeReady(start: true);
			MakeSound(_sound_escape);
			// With these times the filter starts at 0.5 s, the victim is hidden at 3.5 s and the
			// breakout happens at 5 s.
			escapeTimer.StartTimer(5f);
			filterReadyTimer.StartTimer(_filterReadyTime);
		}
	}

	public override void OnReleaseWork(UseSkill skill)
	{
		base.OnReleaseWork(skill);
		// The two checks are independent, so a worker with temperance 3 or more who finishes with
		// a bad result lowers the counter twice.
		if (skill.agent.temperanceLevel >= 3)
		{
			model.SubQliphothCounter();
		}
		if (model.feelingState == CreatureFeelingState.BAD)
		{
			model.SubQliphothCounter();
		}
	}

	public override void OnFixedUpdate(CreatureModel creature)
	{
		base.OnFixedUpdate(creature);
		if (escapeTimer.RunTimer())
		{
			Escape();
		}
		// filterTimer is only started here, so the filter phase always follows the ready phase.
		if (filterReadyTimer.RunTimer())
		{
			filterTimer.StartTimer(_filterTime);
			animScript.SetFilter(active: true);
		}
		if (filterTimer.RunTimer())
		{
			animScript.EscapeReady(start: false);
			// The victim is hidden rather than killed, and clearing victim means a later
			// KillAgentInRoom call does nothing.
			victim.GetUnit().gameObject.SetActive(false);
			victim = null;
			animScript.SetFilter(active: false);
		}
	}

	public override void UniqueEscape()
	{
		base.UniqueEscape();
		if (model.hp <= 0f)
		{
			return;
		}
		model.CheckNearWorkerEncounting();
		// Ticks the special cooldown; while it is started no special attack is chosen.
		specialCoolTimer.RunTimer();
		// The checks run in priority order and each returns early: delay after a motion, an
		// animation in progress, a corpse to loot, then chasing or attacking, then roaming.
		if (motionDelayTimer.started)
		{
			StopMovement();
			motionDelayTimer.RunTimer();
			return;
		}
		if (animScript.IsAttacking() || animScript.IsLooting())
		{
			StopMovement();
			return;
		}
		List<WorkerModel> deads = GetDeads();
		foreach (WorkerModel item in deads)
		{
			// IsInRange checks facing by default, so only corpses in front within 1.5 units are
			// looted.
			if (IsInRange(item, 1.5f))
			{
				dead = item;
				LootStart();
				return;
			}
		}
		// Targets within 15 units are chased regardless of facing. Within 4 units the creature
		// turns toward the target and attacks, keeping its facing when both x positions are equal.
		UnitModel nearestInRange = GetNearestInRange(15f, hasDir: false);
		if (nearestInRange != null)
		{
			UnitModel nearestInRange2 = GetNearestInRange(4f, hasDir: false);
			if (nearestInRange2 != null)
			{
				float x = nearestInRange2.GetCurrentViewPosition().x;
				float x2 = model.GetCurrentViewPosition().x;
				StopMovement();
				if (x < x2)
				{
					movable.SetDirection(UnitDirection.LEFT);
				}
				else if (x > x2)
				{
					movable.SetDirection(UnitDirection.RIGHT);
				}
				int pattern = 1;
				// Example: with no cooldown, the special chance is 20 at a stack of 0 and 70 after
				// two normal attacks.
				if (!specialCoolTimer.started && Prob(20 + attackStack * 25))
				{
					pattern = 0;
				}
				AttackStart(pattern);
			}
			else
			{
				model.MoveToMovable(nearestInRange.GetMovableNode());
			}
		}
		else if (!movable.IsMoving() && !movable.InElevator())
		{
			MakeMovement();
		}
	}

	public override void Escape()
	{
		base.Escape();
		model.Escape();
		// The looping default sound is kept so RemoveDefaultSound can stop it; starting the
		// special cooldown prevents a special attack right after breakout.
		defaultSound = MakeSound("default");
		specialCoolTimer.StartTimer(specialCoolTime);
	}

	private void RemoveDefaultSound()
	{
		if (!(defaultSound == null))
		{
			defaultSound.Stop();
			defaultSound = null;
		}
	}

	/// <summary>
	/// Cancels any seizure sequence still pending from the previous stage.
	/// </summary>
	public override void OnStageStart()
	{
		escapeTimer.StopTimer();
		filterReadyTimer.StopTimer();
		filterTimer.StopTimer();
	}

	public override void OnStageEnd()
	{
		base.OnStageEnd();
		escapeTimer.StopTimer();
		filterReadyTimer.StopTimer();
		filterTimer.StopTimer();
		ParamInit();
	}

	public override bool OnAfterSuppressed()
	{
		RemoveDefaultSound();
		return base.OnAfterSuppressed();
	}

	public override void OnReturn()
	{
		base.OnReturn();
		ParamInit();
	}

	private void MakeMovement()
	{
		MapNode creatureRoamingPoint = MapGraph.instance.GetCreatureRoamingPoint();
		model.MoveToNode(creatureRoamingPoint);
		animScript.OnMove();
	}

	private void StopMovement()
	{
		movable.StopMoving();
		animScript.OnStop();
	}

	public void OnAttackDamageTimeCalled()
	{
		// The 4.5 reach is slightly wider than the 4-unit range that starts the attack, so a
		// target that stepped back a little is still hit.
		UnitModel nearestInRange = GetNearestInRange(4.5f);
		if (nearestInRange != null)
		{
			nearestInRange.TakeDamage(model, new DamageInfo(RwbpType.R, attackDmg));
			UnitModel target = nearestInRange;
			RwbpType attackType = RwbpType.R;
			DamageParticleEffect.Invoker(target, attackType, model);
		}
		MakeSound("atk2");
	}

	private void AttackStart(int pattern)
	{
		// Pattern 0 is the special attack and resets the stack; pattern 1 is the normal attack and
		// grows it.
		switch (pattern)
		{
		case 0:
			attackStack = 0;
			break;
		case 1:
			attackStack++;
			break;
		}
		StopMovement();
		animScript.OnAttackStart(pattern);
	}

	public void OnAttackEnd(int pattern)
	{
		// The special cooldown restarts only after a special, but every attack ends with the
		// 1-second motion delay.
		if (pattern == 0)
		{
			specialCoolTimer.StartTimer(specialCoolTime);
		}
		motionDelayTimer.StartTimer(1f);
	}

	private void LootStart()
	{
		StopMovement();
		animScript.OnLootStart();
	}

	public void Loot()
	{
		// Uses the corpse chosen in UniqueEscape; clearing dead makes a second call do nothing.
		if (dead != null)
		{
			float scale = 1f;
			if (currentPassage != null)
			{
				scale = currentPassage.scaleFactor;
			}
			MakeExplodeEffect(dead, 0.7f * scale);
			dead = null;
		}
	}

	public void Heal()
	{
		float num = healRand;
		// Example: maxHp 100, hp 80, roll 30; the missing 20 is not greater than 30, so hp is set
		// to 100 instead of 110.
		if (model.maxHp - model.hp > num)
		{
			model.hp += num;
		}
		else
		{
			model.hp = model.maxHp;
		}
	}

	public void OnLootingEnd()
	{
		motionDelayTimer.StartTimer(1f);
	}

	public void OnSpecialDamageTimeCalled()
	{
		// Hits every valid unit in front within 4.5 units, not just the nearest; workers killed by
		// the hit burst. OnSpecialSmashTimeCalled works the same way with 5 units, heavier damage
		// and a camera shake.
		foreach (UnitModel item in GetTargetsInRange(4.5f))
		{
			WorkerModel workerModel = item as WorkerModel;
			item.TakeDamage(model, new DamageInfo(RwbpType.R, specialDmg));
			UnitModel target = item;
			RwbpType attackType = RwbpType.R;
			DamageParticleEffect.Invoker(target, attackType, model);
			if (workerModel != null && workerModel.IsDead())
			{
				float scale = 1f;
				if (currentPassage != null)
				{
					scale = currentPassage.scaleFactor;
				}
				MakeExplodeEffect(workerModel, scale);
			}
		}
		MakeSound("atk1");
	}

	public void OnSpecialSmashTimeCalled()
	{
		foreach (UnitModel item in GetTargetsInRange(5f))
		{
			WorkerModel workerModel = item as WorkerModel;
			item.TakeDamage(model, new DamageInfo(RwbpType.R, specialSmash));
			UnitModel target = item;
			RwbpType attackType = RwbpType.R;
			DamageParticleEffect.Invoker(target, attackType, model);
			if (workerModel != null && workerModel.IsDead())
			{
				float scale = 1f;
				if (currentPassage != null)
				{
					scale = currentPassage.scaleFactor;
				}
				MakeExplodeEffect(workerModel, scale);
			}
		}
		CameraMover.instance.Recoil(1, 0.5f, 5, 0.4f);
		MakeSound("atk2");
	}

	private List<WorkerModel> GetDeads()
	{
		PassageObjectModel passage = model.GetMovableNode().GetPassage();
		List<WorkerModel> list = new List<WorkerModel>();
		if (passage == null)
		{
			return list;
		}
		MovableObjectNode[] deletedUnits = passage.GetDeletedUnits();
		foreach (MovableObjectNode movableObjectNode in deletedUnits)
		{
			// Only workers whose unit object is still active count. MakeExplodeEffect deactivates
			// that object, so each corpse is looted once.
			if (movableObjectNode.GetUnit() is WorkerModel workerModel && workerModel.GetWorkerUnit().gameObject.activeInHierarchy)
			{
				list.Add(workerModel);
			}
		}
		return list;
	}

	private List<UnitModel> GetTargetsInRange(float range, bool hasDir = true)
	{
		List<UnitModel> list = new List<UnitModel>();
		if (currentPassage != null)
		{
			foreach (MovableObjectNode enteredTarget in currentPassage.GetEnteredTargets(movable))
			{
				UnitModel unit = enteredTarget.GetUnit();
				// Skips units with no hp and the three effect types, so they are never targeted or
				// damaged.
				if (!(unit.hp <= 0f) && !(unit is Butterfly.ButterflyEffect) && !(unit is SnowWhite.VineArea) && !(unit is YoungPrinceFriend.Spore) && IsInRange(unit, range, hasDir))
				{
					list.Add(unit);
				}
			}
		}
		return list;
	}

	private UnitModel GetNearestInRange(float range, bool hasDir = true)
	{
		List<UnitModel> targetsInRange = GetTargetsInRange(range, hasDir);
		UnitModel result = null;
		// Starts from 10000 as the best distance; result stays null when no targetable unit is in
		// range.
		float num = 10000f;
		foreach (UnitModel item in targetsInRange)
		{
			if (item.IsAttackTargetable())
			{
				float distance = GetDistance(item);
				if (distance < num)
				{
					result = item;
					num = distance;
				}
			}
		}
		return result;
	}

	private bool IsInRange(UnitModel target, float range, bool hasDir = true)
	{
		float x = target.GetCurrentViewPosition().x;
		float x2 = model.GetCurrentViewPosition().x;
		// With facing on, a creature facing left rejects targets to its right and one facing right
		// rejects targets to its left; a target at the same x passes.
		if (hasDir)
		{
			if (model.GetDirection() == UnitDirection.LEFT)
			{
				if (x > x2)
				{
					return false;
				}
			}
			else if (x < x2)
			{
				return false;
			}
		}
		if (GetDistance(target) > range)
		{
			return false;
		}
		return true;
	}

	private float GetDistance(UnitModel target)
	{
		float x = target.GetCurrentViewPosition().x;
		float x2 = movable.GetCurrentViewPosition().x;
		float num = 1f;
		if (currentPassage != null)
		{
			num = currentPassage.scaleFactor;
		}
		// Divides by the passage scale so ranges are in unscaled units; an x gap of 6 at scale 2
		// gives 3.
		return Math.Abs(x - x2) / num;
	}

	public void KillAgentInRoom()
	{
		if (victim != null)
		{
			victim.Die();
		}
	}

	public void MakeExplodeEffect(WorkerModel target, float size)
	{
		ExplodeGutEffect effect = null;
		WorkerUnit workerUnit = target.GetWorkerUnit();
		if (workerUnit == null)
		{
			return;
		}
		if (ExplodeGutManager.instance.MakeEffects(workerUnit.gameObject.transform.position, ref effect))
		{
			effect.particleCount = UnityEngine.Random.Range(3, 9);
			effect.ground = target.GetMovableNode().GetCurrentViewPosition().y;
			float front = 0f;
			float back = 0f;
			effect.SetEffectSize(size);
			effect.Shoot(ExplodeGutEffect.Directional.CENTRAL);
			if (target.GetMovableNode().GetPassage() != null)
			{
				target.GetMovableNode().GetPassage().GetVerticalRange(ref front, ref back);
				effect.SetCurrentPassage(target.GetMovableNode().GetPassage());
			}
		}
		// The worker's object is hidden even when the manager returns no effect, so the body
		// always disappears.
		workerUnit.gameObject.SetActive(false);
	}

	private string GetSoundSrc(string key)
	{
		if (model.metaInfo.soundTable.TryGetValue(key, out string value))
		{
			return value;
		}
		return string.Empty;
	}

	public override SoundEffectPlayer MakeSound(string src)
	{
		string soundSrc = GetSoundSrc(src);
		// Returns null when the key is missing from the creature's sound table.
		if (soundSrc == string.Empty)
		{
			return null;
		}
		// Only the default sound follows the unit's transform, and its player is returned so it
		// can be stopped; other sounds play once at the current position.
		if (!(src == "default"))
		{
			return SoundEffectPlayer.PlayOnce(soundSrc, base.Unit.transform.position);
		}
		return SoundEffectPlayer.Play(soundSrc, base.Unit.transform);
	}
}
