/*
 * An ordeal creature that roams the map, chases and strikes workers it can reach, heals by the HP
 * it takes from them, and eats nearby dead workers to refill its HP. OnFixedUpdate runs the
 * decision loop each fixed step: it checks whether the creature may act, then looks for corpses to
 * loot, then for targets, and otherwise roams. The class hands itself to its animation script
 * through SetScript. The public methods OnAttackDamage, OnSpecialDamage, Loot, Heal, OnAttackEnd
 * and OnLootingEnd are not called in this class; they carry out the hit, loot and heal steps of
 * the animations started here. Two timers gate behaviour: a motion delay after each action and a
 * cooldown on the special attack pattern.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScavengerNoon : ScavengerOrdealCreature
{
	private const float _skillCoolTimeMin = 9.6f;
	private const float _skillCoolTimeMax = 13.4f;
	/// <summary>
	/// Each read draws a new random value between 9.6 and 13.4 seconds, so every call to StartTimer
	/// gets a different cooldown.
	/// </summary>
	static float skillCoolTime
	{
		get
		{
			return UnityEngine.Random.Range(_skillCoolTimeMin, _skillCoolTimeMax);
		}
	}

	private const float _motionDelayMin = 0.5f;
	private const float _motionDelayMax = 1f;
	/// <summary>
	/// Each read draws a pause of 0.5 to 1 second, used at spawn and after every attack or loot.
	/// </summary>
	static float motionDelay
	{
		get
		{
			return UnityEngine.Random.Range(_motionDelayMin, _motionDelayMax);
		}
	}

	private const int _attackDmgMax = 4;
	private const int _attackDmgMin = 5;
	private const RwbpType attackDmgType = RwbpType.B;
	/// <summary>
	/// These damage profiles are static and shared by every instance, and all of them use damage
	/// type B.
	/// </summary>
	private static DamageInfo attackInfo = new DamageInfo(attackDmgType, _attackDmgMin, _attackDmgMax);

	private const int _specialDmgMax_1st = 18;
	private const int _specialDmgMin_1st = 22;
	private const RwbpType specialDmgType_1st = RwbpType.B;
	private static DamageInfo specialInfo_1st = new DamageInfo(specialDmgType_1st, _specialDmgMin_1st, _specialDmgMax_1st);

	private const int _specialDmgMax_2nd = 7;
	private const int _specialDmgMin_2nd = 5;
	private const RwbpType specialDmgType_2nd = RwbpType.B;
	private static DamageInfo specialInfo_2nd = new DamageInfo(specialDmgType_2nd, _specialDmgMin_2nd, _specialDmgMax_2nd);

	private const int _specialDmgMax_3rd = 5;
	private const int _specialDmgMin_3rd = 3;
	private const RwbpType specialDmgType_3rd = RwbpType.B;
	private static DamageInfo specialInfo_3rd = new DamageInfo(specialDmgType_3rd, _specialDmgMin_3rd, _specialDmgMax_3rd);

	/// <summary>
	/// Ranges are compared against GetDistance, which divides the horizontal gap by the passage
	/// scaleFactor; with scaleFactor 2, a worker 5 view units away measures 2.5 and is inside the
	/// attack range.
	/// </summary>
	private const float _recognizeRange = 15f;
	private const float _attackRange = 2.5f;
	private const float _attackDmgRange = 3f;
	private const float _specialRange = 4f;
	private const float _specialDmgRange = 4.5f;
	private const float _lootRange = 0.5f;
	/// <summary>
	/// At ratio 1, each point of HP actually removed from a target heals one point.
	/// </summary>
	private const float _healRatio = 1f;

	private const string _healEffectSrc = "Effect/RecoverHP";
	private const string _effectSrc = "Effect/Creature/ScavengerNoon/";
	private const string _effect_special = "ScavengerNoonSpecialEffect";

	private const string _sound_atk1 = "atk1";
	private const string _sound_atk2 = "atk2";
	private const string _sound_dead = "dead";
	private const string _sound_skill = "skill";

	Timer skillCoolTimer = new Timer();
	Timer motionDelayTimer = new Timer();

	/// <summary>
	/// Corpse chosen for looting, kept from the start of the loot until Heal clears it.
	/// </summary>
	WorkerModel dead;
	/// <summary>
	/// Unit being chased, checked again once nothing is left within recognition range.
	/// </summary>
	UnitModel moveTarget;

	private ScavengerNoonAnim _animScript;
	/// <summary>
	/// Cast once, then cached; this is null if the view's animTarget is not a ScavengerNoonAnim.
	/// </summary>
	public ScavengerNoonAnim animScript
	{
		get
		{
			if(_animScript == null)
			{
				_animScript = Unit.animTarget as ScavengerNoonAnim;
			}
			return _animScript;
		}
	}

	public override void OnViewInit(CreatureUnit unit)
	{
		base.OnViewInit (unit);

		animScript.SetScript(this);

		// Both timers start at spawn, so the creature first waits one motion delay, and the
		// special pattern is held back while the cooldown runs.
		motionDelayTimer.StartTimer(ScavengerNoon.motionDelay);
		skillCoolTimer.StartTimer(ScavengerNoon.skillCoolTime);
	}

	public override bool OnAfterSuppressed()
	{
		OnDie();
		return false;
	}

	public void OnDeadSceneSound()
	{
		MakeSound(_sound_dead);
	}

	void MakeMovement()
	{
		moveTarget = null;

		animScript.OnMove();
		MapNode target = MapGraph.instance.GetCreatureRoamingPoint();
		model.MoveToNode(target);
	}

	/// <summary>
	/// Used before every attack or loot, and on each frame the creature is blocked, so it never
	/// slides during an animation.
	/// </summary>
	void StopMovement()
	{
		moveTarget = null;

		animScript.OnStop();
		movable.StopMoving();
	}

	public override void OnFixedUpdate(CreatureModel creature)
    {
		// A creature at zero HP takes no further decisions.
		if (model.hp <= 0)
			return;

        base.OnFixedUpdate(creature);
        model.CheckNearWorkerEncounting();

		// IsMovable also advances the timers, so it has to be called every step even while the
		// creature is blocked.
		if(!IsMovable())
		{
			StopMovement();
			return;
		}

		// A corpse within 0.5 units comes before any fight. Its node is handed to
		// RemoveDeletedUnit on the passage whose deleted units GetDeads scans.
		List<WorkerModel> deads = GetDeads ();
		foreach(WorkerModel unit in deads)
		{
			if(IsInRange(unit, _lootRange))
			{
				dead = unit;

				if(currentPassage != null)
				{
					currentPassage.RemoveDeletedUnit(unit.GetMovableNode());
				}

				LootStart();
				return;
			}
		}

		// All three searches ignore facing, so targets behind the creature count. Ranges nest as
		// 15 for noticing, 4 for the special and 2.5 for a strike.
		UnitModel recognizeTarget = GetNearestInRange (_recognizeRange, false);
		if(recognizeTarget != null)
		{
			UnitModel specialTarget = GetNearestInRange (_specialRange, false);
			UnitModel nearestTarget = GetNearestInRange (_attackRange, false);

			// Outside IsMovable, the cooldown only advances here, so it does not count down while
			// the creature roams with nobody within 15 units.
			skillCoolTimer.RunTimer();
			// A target within 4 units while the cooldown is not running triggers pattern 2 and
			// restarts the cooldown.
			if(specialTarget != null && (!skillCoolTimer.started))
			{
				StopMovement();

				UnitDirection targetDir = GetTargetDirection (specialTarget);
				movable.SetDirection(targetDir);

				skillCoolTimer.StartTimer(ScavengerNoon.skillCoolTime);

				AttackStart(2);
			}
			else if(nearestTarget != null)
			{
				StopMovement();

				UnitDirection targetDir = GetTargetDirection(nearestTarget);
				movable.SetDirection(targetDir);

				int rand = 0;
				// While the cooldown is running, Prob(50) picks pattern 1 or leaves pattern 0.
				if(!skillCoolTimer.started) { rand = 2; skillCoolTimer.StartTimer(ScavengerNoon.skillCoolTime); }
				else if(Prob(50)) { rand = 1; }

				AttackStart(rand);
			}
			else
			{
				// A target is noticed but is out of reach of both attacks, so the creature chases
				// it.
				moveTarget = recognizeTarget;
				model.MoveToMovable(moveTarget.GetMovableNode());
			}
		}
		else
		{
			// With nobody in range, the chase is dropped for a new roaming point if the old target
			// left all passages, is on another passage, or can no longer be attacked.
			if(moveTarget != null)
			{
				if(moveTarget.GetMovableNode().currentPassage == null)
				{
					MakeMovement();
				}
				else if(moveTarget.GetMovableNode().currentPassage != currentPassage)
				{
					MakeMovement();
				}
				else if(!moveTarget.IsAttackTargetable())
				{
					MakeMovement();
				}
			}

			// An idle creature that is not riding an elevator always picks a new roaming point.
			if(!movable.IsMoving() && !movable.InElevator())
			{
				MakeMovement();
			}
		}
	}

	bool IsMovable()
	{
		// The checks run in order: during the motion delay only that timer advances, and during an
		// attack the skill cooldown keeps counting down.
		if(motionDelayTimer.started) { motionDelayTimer.RunTimer(); return false; }
		if(IsAttacking()) { skillCoolTimer.RunTimer(); return false; }
		if(IsLooting()) { return false; }

		return true;
	}

	bool IsAttacking() { return animScript.IsAttacking(); }
	bool IsLooting() { return animScript.IsLooting(); }

	void AttackStart(int pattern)
	{
		StopMovement();
		animScript.OnAttackStart(pattern);
	}
	/// <summary>
	/// After each attack the creature pauses for a fresh motion delay before deciding again.
	/// </summary>
	public void OnAttackEnd()
	{
		motionDelayTimer.StartTimer(ScavengerNoon.motionDelay);
	}

	void LootStart()
	{
		StopMovement();
		animScript.OnLootStart();
	}
	/// <summary>
	/// Plays a smaller gore effect (0.7 of the heal size, scaled by the passage) without hiding the
	/// body, then one of two attack sounds at random.
	/// </summary>
	public void Loot()
	{
		if (dead == null) return;

		float size = 1;
		if(currentPassage != null) { size = currentPassage.scaleFactor; }
		MakeExplodeEffect(dead, 0.7f * size, false);

		string sound = _sound_atk1;
		if(Prob(50)) { sound = _sound_atk2; }
		MakeSound(sound);
	}
	/// <summary>
	/// Ends the loot: a full-size effect that also hides the worker's object, then clears the
	/// corpse and sets HP to its maximum. The hidden object fails GetDeads' activeInHierarchy check
	/// afterwards.
	/// </summary>
	public void Heal()
	{
		if (dead == null) return;

		float size = 1;
		if(currentPassage != null) { size = currentPassage.scaleFactor; }
		MakeExplodeEffect(dead, 1f * size, true);
		dead = null;

		model.hp = model.maxHp;
		MakeEffect(_healEffectSrc);
	}

	/// <summary>
	/// Healing is capped at maxHp: with maxHp 100 and hp 95, dealing 8 sets hp to 100, while
	/// dealing 3 gives 98.
	/// </summary>
	void OnGiveDamage(float value)
	{
		float _heal_amount = value * _healRatio;

		if(model.maxHp - model.hp < _heal_amount){ model.hp = model.maxHp; }
		else { model.hp += _heal_amount; }

		MakeEffect(_healEffectSrc);
	}

	/// <summary>
	/// The effect is attached to the animation object at its origin with its transform reset, so it
	/// follows the creature.
	/// </summary>
	GameObject MakeEffect(string src)
	{
		GameObject effect = Prefab.LoadPrefab(src);
		effect.transform.SetParent(animScript.gameObject.transform);
		effect.transform.localPosition = Vector3.zero;
		effect.transform.localScale = Vector3.one;
		effect.transform.localRotation = Quaternion.identity;

		return effect;
	}

	public void OnAttackDamage()
	{
		// A normal hit needs the target in front, within 3 units, and hits only the nearest one.
		UnitModel target = GetNearestInRange (_attackDmgRange, true);

		if(target == null)
		{
			return;
		}

		DamageInfo info = attackInfo;
		// HP is read before and after the hit, so healing follows the HP actually lost rather than
		// the listed damage.
		float beHp = target.hp;
		target.TakeDamage(model, info);
		float deltaHp = beHp - target.hp;

		OnGiveDamage(deltaHp);
		DamageParticleEffect effect = DamageParticleEffect.Invoker(target, info.type, model);

		string sound = _sound_atk1;
		if(Prob(50)) { sound = _sound_atk2; }
		MakeSound(sound);
	}

	public void OnSpecialDamage(int type)
	{
		// The special hits every target in front within 4.5 units. The type picks the damage
		// profile, a sound for type 0 or an effect for type 1, and any other value falls back to
		// the first profile.
		List<UnitModel> targets = GetTargetsInRange (_specialDmgRange, true);

		if(targets.Count <= 0)
		{
			return;
		}

		DamageInfo info;
		switch(type)
		{
		case 0: info = specialInfo_1st; MakeSound(_sound_skill); break;
		case 1: info = specialInfo_2nd; MakeEffect(_effectSrc + _effect_special); break;
		case 2: info = specialInfo_3rd; break;
		default: info = specialInfo_1st; break;
		}

		foreach (UnitModel unit in targets)
		{
			float beHp1 = unit.hp;
			unit.TakeDamage(model, info);
			float deltaHp = beHp1 - unit.hp;

			OnGiveDamage(deltaHp);
			DamageParticleEffect effect = DamageParticleEffect.Invoker(unit, info.type, model);
		}
	}

	public void OnLootingEnd()
	{
		motionDelayTimer.StartTimer(ScavengerNoon.motionDelay);
	}

	List<WorkerModel> GetDeads()
	{
		// Returns an empty list when the creature is on no passage; otherwise it keeps only
		// deleted units that are workers whose objects are still active.
		PassageObjectModel passage = model.GetMovableNode().GetPassage();

		List<WorkerModel> deads = new List<WorkerModel>();

		if(passage == null)
		{
			return deads;
		}

		MovableObjectNode[] losts = passage.GetDeletedUnits();
		foreach(MovableObjectNode model in losts)
		{
			WorkerModel unit = model.GetUnit() as WorkerModel;
			if(unit == null)
				continue;
			if(!unit.GetWorkerUnit().gameObject.activeInHierarchy)
				continue;

			deads.Add(unit);
		}

		return deads;
	}

	/// <summary>
	/// When both x positions are equal, the current facing is kept.
	/// </summary>
	UnitDirection GetTargetDirection(UnitModel target)
	{
		float targetX;
		float skavangerX;
		targetX = target.GetCurrentViewPosition().x;
		skavangerX = model.GetCurrentViewPosition().x;
		UnitDirection currentDir;
		currentDir = movable.GetDirection();

		if(targetX < skavangerX)
			currentDir = UnitDirection.LEFT;
		else if(targetX > skavangerX)
			currentDir = UnitDirection.RIGHT;

		return currentDir;
	}

	List<UnitModel> GetTargetsInRange(float range, bool hasDir = true)
	{
		// Returns an empty list off a passage. It skips dead units, three effect or area kinds,
		// other scavenger ordeal creatures, and anything out of range.
		List<UnitModel> res = new List<UnitModel>();

		if(currentPassage == null)
		{
			return res;
        }

		MovableObjectNode[] objects = currentPassage.GetEnteredTargets(movable);
		foreach(MovableObjectNode node in objects)
		{
			UnitModel unit = node.GetUnit ();
			CreatureModel creature = unit as CreatureModel;
			
			if(unit.hp <= 0)
			{
				continue;
			}
			if(unit is Butterfly.ButterflyEffect){ continue; }
			if(unit is SnowWhite.VineArea){ continue; }
			if(unit is YoungPrinceFriend.Spore){ continue; }
			if(creature != null)
			{
				if(creature.script is ScavengerOrdealCreature)
				{
					continue;
				}
			}
			if(!IsInRange(unit, range, hasDir))
			{
				continue;
			}
			
			res.Add(unit);
		}

		return res;
	}

	UnitModel GetNearestInRange(float range, bool hasDir = true)
	{
		List<UnitModel> targets = GetTargetsInRange (range, hasDir);
		UnitModel res = null;
		// Starting at 10000 means any target measured farther than that is never chosen; among
		// equal distances the first one in the list wins.
		float dist = 10000;

		foreach(UnitModel unit in targets)
		{
            if (!unit.IsAttackTargetable())
                continue;

            float unitDist = GetDistance(unit);

			if(unitDist < dist)
			{
				res = unit;
				dist = unitDist;
			}
		}

		return res;
	}

	bool IsInRange(UnitModel target, float range, bool hasDir = true)
	{
		try
		{
			float targetX = target.GetCurrentViewPosition().x;
			float skavangerX = model.GetCurrentViewPosition().x;

			// Facing left, only targets at or left of the creature pass, and facing right only
			// those at or right; a target at the same x passes either way.
			if (hasDir)
			{
				if(model.GetDirection() == UnitDirection.LEFT)
				{
					if(targetX > skavangerX) { return false; }
				}
				else
				{
					if(targetX < skavangerX) { return false; }
				}
			}
				
			if(GetDistance(target) > range) { return false; }

			return true;
		}
		catch(System.Exception e)
		{
			UnityEngine.Debug.LogError(e);
			return false;
		}
	}

	float GetDistance(UnitModel target)
	{
		float targetX;
		float skavangerX;
		targetX = target.GetCurrentViewPosition().x;
		skavangerX = movable.GetCurrentViewPosition().x;

		float scale = 1;
		if(currentPassage != null) { scale = currentPassage.scaleFactor; }

		// Only horizontal distance counts, so height differences are ignored.
		return Mathf.Abs(targetX - skavangerX) / scale;
	}

	public void MakeExplodeEffect(WorkerModel target, float size, bool explode)
	{
		ExplodeGutEffect _gut = null;

        WorkerUnit unit = target.GetWorkerUnit();
        // Without a worker view nothing happens, not even hiding.
        if (unit == null)
            return;

		if(ExplodeGutManager.instance.MakeEffects(unit.gameObject.transform.position, ref _gut))
		{
			// Unity's integer Range excludes its maximum, so one to three particles are used.
			_gut.particleCount = UnityEngine.Random.Range(1,4);
			_gut.ground = target.GetMovableNode().GetCurrentViewPosition().y;

			float top = 0;
			float bottom = 0;

			_gut.SetEffectSize(size);
			_gut.Shoot(ExplodeGutEffect.Directional.CENTRAL);

			if(target.GetMovableNode().GetPassage() != null)
			{
				target.GetMovableNode().GetPassage().GetVerticalRange(ref top, ref bottom);
				_gut.SetCurrentPassage(target.GetMovableNode().GetPassage());
			}
		}

		// The object is hidden even when the manager supplied no effect.
		if(explode)
		{
			unit.gameObject.SetActive(false);
		}
	}

	private string GetSoundSrc(string key)
	{
		string _src;
		// Looks the key up in the creature's sound table and returns an empty string when it is
		// missing; MakeSound then plays nothing and returns null.
		if(model.metaInfo.soundTable.TryGetValue(key, out _src))
		{
			return _src;
		}

		return string.Empty;
	}

	public override SoundEffectPlayer MakeSound(string src)
	{
		string _src;
		_src = GetSoundSrc(src);
		if(_src == string.Empty) { return null; }

		return SoundEffectPlayer.PlayOnce(_src, Unit.transform.position);
	}

	public override SoundEffectPlayer MakeSound(string src, float vol)
	{
		string _src;
		_src = GetSoundSrc(src);
		if(_src == string.Empty) { return null; }

		return SoundEffectPlayer.PlayOnce(_src, Unit.transform.position, vol);
	}
}
