/*
 * Runs a slime creature that takes one worker as its lover through work and breaks out once its
 * counter is emptied. While escaped it fights, heals by sacrificing pawn children, and turns
 * workers into lover or pawn child creatures. SlimeGirl keeps the phase and state, several
 * cooldown timers and the pawn list. The animation script starts attacks, skills and heals and
 * reports back through OnAttackEnd, OnSkillEnd, OnHealEnd and the damage-time and projectile
 * callbacks. SlimeLoverBuf sits on the lover worker. It restores the lover's mental value on a
 * timer and spreads pawn bufs to other workers in the same passage, and its death or removal calls
 * back into SlimeGirl.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SlimeGirl : SlimeCreature
{
	public enum Phase
	{
		ISOLATE, DEFAULT, ATTACKING, HEALING, SKILL, DEAD
	}
	public enum State
	{
		DEFAULT, ENRAGE
	}
	public static class ChildInfo
	{
		public const string LOVER_SCRIPT = "SlimeLover";
		public const string PAWN_SCRIPT = "SlimePawn";
		public const string LOVER_PREFAB = "Unit/CreatureAnimator/SlimeLover";
		public const string PAWN_PREFAB = "Unit/CreatureAnimator/SlimePawn";

		/// <summary>
		/// Picks the script name and prefab path as a matching pair: true gives the lover pair and
		/// false gives the pawn pair.
		/// </summary>
		public static void GetChildInfo(bool isLover, out string script, out string prefab)
		{
			script = isLover ? ChildInfo.LOVER_SCRIPT : ChildInfo.PAWN_SCRIPT;
			prefab = isLover ? ChildInfo.LOVER_PREFAB : ChildInfo.PAWN_PREFAB;
		}
	}

	const int PAUSE_SKILL_ID = 2;
	const int UNTARGETABLE_ID = 4;
	const int LOVER_BONUS_WORK_PROB = 10;
	/// <summary>
	/// 3 * 8 = 24; in OnReleaseWork, the lover's pause work must reach at least 24 successes to
	/// pause infesting instead of transforming the pawns.
	/// </summary>
	const int PAUSE_SUCCESS_CONDITION = 3 * 8;

	const float ESCAPE_CONDITION_PAWN_RATIO = 0.5f;
	const float HEAL_HP_CONDITION = 0.6f;
	/// <summary>
	/// TryHeal compares against this inclusively, so a pawn exactly 3.1 away can be healed from.
	/// </summary>
	const float HEAL_DIST = 3.1f;
	const float MENTAL_HEAL_PROB = 1f;

	const float HEAL_RECOGNIZE_RANGE = 15f;
	const float RECOGNIZE_RANGE = 15f;
	const float ATTACK_RANGE = 1.5f;
	const float ATK_DMG_RANGE = 2f;
	const float SKILL_RANGE = 10f;

	const float _skillCoolTimeMin = 10f;
	const float _skillCoolTimeMax = 15f;
	const float _skillCoolInitTimeMin = 10f;
	const float _skillCoolInitTimeMax = 15f;
	const float _healTimeMin = 7f;
	const float _healTimeMax = 8f;
	const float _healCoolTimeMin = 12f;
	const float _healCoolTimeMax = 18f;
	const float _healCoolInitTimeMin = 15f;
	const float _healCoolInitTimeMax = 20f;

	/// <summary>
	/// Min and max are equal, so HealValue is always 200.
	/// </summary>
	const float _healValueMin = 200f;
	const float _healValueMax = 200f;

	const float _mentalHealMin = 25f;
	const float _mentalHealMax = 35f;

	const int _atkDmgMin = 15;
	const int _atkDmgMax = 25;
	const RwbpType _atkDmgType = RwbpType.B;

	const int _atkEnrageDmgMin = 20;
	const int _atkEnrageDmgMax = 32;
	const RwbpType _atkEnrageDmgType = RwbpType.B;

	const int _skillDmgMin = 25;
	const int _skillDmgMax = 45;
	const RwbpType _skillDmgType = RwbpType.B;

	const int _skillEnrageDmgMin = 30;
	const int _skillEnrageDmgMax = 60;
	const RwbpType _skillEnrageDmgType = RwbpType.B;

	const string HEAL_EFFECT_SRC = "Effect/RecoverHP";

	/// <summary>
	/// Holds the lasting ENRAGE_BUF effect made by Enrage, so RemoveEnrageEffect can destroy it.
	/// </summary>
	GameObject enrageEffect;
	/// <summary>
	/// Only MakeLover sets this; RemoveLover and ParamInit clear it, so there is at most one lover
	/// at a time.
	/// </summary>
	WorkerModel lover;
	/// <summary>
	/// Set by MakeChildCreature when a lover child is made; while set, movement follows it and
	/// attack targets come from it.
	/// </summary>
	SlimeLover loverCreature;
	SlimeGirl.Phase _phase;
	SlimeGirl.State _state;
	SlimeGirlAnim _animScript;
	Timer skillCoolTimer = new Timer();
	Timer healTimer = new Timer();
	Timer healCoolTimer = new Timer();
	/// <summary>
	/// Pawn children added by MakeChildCreature; ClearPawns suppresses all of them at once and
	/// empties the list.
	/// </summary>
	List<SlimePawn> pawns = new List<SlimePawn>();

	public SlimeLover LoverCreature { get { return loverCreature; } }
	/// <summary>
	/// Set by StartHeal and consumed by FinishHeal, which calls Sacrifice on it.
	/// </summary>
	public SlimePawn sacrifce { get; private set; }
	public SlimeGirl.Phase phase { get { return _phase; } }
	public SlimeGirl.State state { get { return _state; } }

	/// <summary>
	/// Rebuilds the array on every read, so each access walks the whole worker list.
	/// </summary>
	public int PawnBufCnt
	{
		get
		{
			int cnt = 0;
			cnt = GetPawnBufWorkers().Length;

			return cnt;
		}
	}

	/// <summary>
	/// Casts and caches lazily; if animTarget is not a SlimeGirlAnim the field stays null and the
	/// cast is tried again on the next read.
	/// </summary>
	public SlimeGirlAnim animScript
	{
		get
		{
			if (_animScript == null)
			{
				_animScript = Unit.animTarget as SlimeGirlAnim;
			}
			return _animScript;
		}
	}

	/// <summary>
	/// Runs base first so Unit is available, and calls SetScript before ParamInit, because
	/// ParamInit calls animScript.Init.
	/// </summary>
	public override void OnViewInit(CreatureUnit unit)
	{
		base.OnViewInit(unit);
		animScript.SetScript(this);
		ParamInit();
	}

	/// <summary>
	/// Puts the creature back to ISOLATE and DEFAULT, drops both lover references and destroys any
	/// enrage effect; the pawn list and timers are left unchanged here.
	/// </summary>
	public override void ParamInit()
	{
		base.ParamInit();
		ResetQliphothCounter();
		animScript.Init();

		lover = null;
		loverCreature = null;

		_phase = Phase.ISOLATE;
		_state = State.DEFAULT;
		RemoveEnrageEffect();
	}

	public override void OnStageStart()
	{
		base.OnStageStart();
		ParamInit();
	}

	public override void OnStageRelease()
	{
		base.OnStageRelease();
		ParamInit();
	}

	public override void OnStageEnd()
	{
		base.OnStageEnd();
		ParamInit();
	}

	public override void OnFixedUpdate(CreatureModel creature)
	{
		base.OnFixedUpdate(creature);
		// While isolated with a living lover, the counter is emptied once pawn-buffed workers make
		// up half the living workers; for example, 5 pawns among 10 living workers gives 0.5,
		// which is enough.
		if (phase == Phase.ISOLATE && lover != null && !lover.IsDead())
		{
			int cnt = 0;
			foreach (WorkerModel unit in (WorkerManager.instance).GetWorkerList())
			{
				if (unit.IsDead())
					continue;

				cnt++;
			}

			if ((float)PawnBufCnt / (float)cnt >= ESCAPE_CONDITION_PAWN_RATIO)
			{
				SubQliphothCounterAll();
			}
		}
	}

	public override void OnSkillGoalComplete(UseSkill skill)
	{
		base.OnSkillGoalComplete(skill);
		// The first eligible worker to complete a work goal becomes the lover; once a lover
		// exists, CheckIfBeingLover refuses everyone else.
		if (CheckIfBeingLover(skill))
		{
			AgentModel agent = skill.agent;
			MakeLover(agent);
		}
	}

	WorkerModel[] GetPawnBufWorkers()
	{
		List<WorkerModel> workers = new List<WorkerModel>();
		foreach (WorkerModel unit in WorkerManager.instance.GetWorkerList())
		{
			if (unit.IsDead())
				continue;

			if (unit.HasUnitBuf(UnitBufType.SLIMEGIRL_PAWN))
			{
				workers.Add(unit);
				continue;
			}
		}

		return workers.ToArray();
	}

	/// <summary>
	/// Rejects the candidate if a lover already exists, the work is the UNTARGETABLE_ID type, or
	/// the agent is dead, panicking or carries the betrayer buf.
	/// </summary>
	bool CheckIfBeingLover(UseSkill skill)
	{
		AgentModel agent = skill.agent;

		if (lover != null)
		{
			return false;
		}
		if (skill.skillTypeInfo.id == UNTARGETABLE_ID)
		{
			return false;
		}
		if (agent.IsDead() || agent.IsPanic())
		{
			return false;
		}
		if (agent.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER))
		{
			return false;
		}

		return true;
	}

	void MakeLover(WorkerModel worker)
	{
		SlimeLoverBuf loverBuf = new SlimeLoverBuf(worker, script: this);
		worker.AddUnitBuf(loverBuf);
		// The same buf object goes on both the model and the worker's view, the view copy being
		// attached to animScript.bufUnit.
		worker.GetWorkerUnit().AddUnitBuf(loverBuf, animScript.bufUnit, true);
		lover = worker;
		SoundMake(SoundKey.LOVE);
	}

	public void OnLoverDie()
	{
		// The lover is dropped first and then the counter is zeroed, so the lover's death leads
		// straight to a breakout.
		RemoveLover();
		SubQliphothCounterAll();
	}

	/// <summary>
	/// The lover reference is cleared even when the worker no longer carries the lover buf.
	/// </summary>
	public void RemoveLover()
	{
		if (lover != null)
		{
			UnitBuf loverBuf = lover.GetUnitBufByType(UnitBufType.SLIMEGIRL_LOVER);
			if (loverBuf != null)
			{
				lover.GetWorkerUnit().RemoveUnitBuf(loverBuf);
			}
		}
		lover = null;
	}

	public override void OnReleaseWork(UseSkill skill)
	{
		base.OnReleaseWork(skill);
		AgentModel agent = skill.agent;

		// Only pause work by the current lover matters here: 24 or more successes pause infesting,
		// while fewer transforms every living, non-invincible pawn-buffed worker.
		if (agent != null && agent == lover && skill.skillTypeInfo.id == PAUSE_SKILL_ID)
		{
			if (skill.successCount >= PAUSE_SUCCESS_CONDITION)
			{
				SlimeLoverBuf loverBuf = agent.GetUnitBufByType(UnitBufType.SLIMEGIRL_LOVER) as SlimeLoverBuf;
				if (loverBuf != null)
				{
					loverBuf.OnSuccessWork();
				}
			}
			else
			{
				// Iterates over a snapshot taken before any Transform call, so buf changes made
				// during the loop do not affect which workers are visited.
				List<WorkerModel> workers = new List<WorkerModel>(GetPawnBufWorkers());
				foreach (WorkerModel worker in workers)
				{
					if (worker.IsDead())
						continue;
					if (worker.invincible)
						continue;

					SlimePawnBuf pawnBuf = worker.GetUnitBufByType(UnitBufType.SLIMEGIRL_PAWN) as SlimePawnBuf;
					if (pawnBuf != null)
					{
						pawnBuf.Transform();
					}
				}
			}
		}

		// Independent of the lover branch, a BAD or NORM result from any agent lowers the counter
		// by one.
		if (skill.GetCurrentFeelingState() == CreatureFeelingState.BAD || skill.GetCurrentFeelingState() == CreatureFeelingState.NORM)
		{
			SubQliphothCounter();
		}
	}

	public override void OnFinishWork(UseSkill skill)
	{
		base.OnFinishWork(skill);

		AgentModel agent = skill.agent;

		// The lover gets 25 to 35 mental back after each work; UNTARGETABLE_ID work by the lover
		// also lowers the counter.
		if (agent == lover)
		{
			MentalHeal(agent);
			if (skill.skillTypeInfo.id == UNTARGETABLE_ID)
			{
				SubQliphothCounter();
			}
		}
	}

	void MentalHeal(WorkerModel worker)
	{
		worker.RecoverMental(MentalHealValue);
	}

	void SubQliphothCounter()
	{
		// The greater-than-zero check keeps repeated calls from pushing the counter below zero.
		if (model.qliphothCounter > 0)
		{
			model.SubQliphothCounter();
		}
	}

	void SubQliphothCounterAll()
	{
		// Sets the counter straight to zero, but only when it is still above zero.
		if (model.qliphothCounter > 0)
		{
			model.SetQliphothCounter(0);
		}
	}

	public override void ActivateQliphothCounter()
	{
		base.ActivateQliphothCounter();
		// Breaks out only if the model has not already escaped, so a second activation does not
		// run Escape twice.
		if (model.IsEscaped())
			return;

		Escape();
	}

	public override void Escape()
	{
		base.Escape();
		_phase = Phase.DEFAULT;

		var pos = movable.GetCurrentViewPosition();
		var scale = movable.currentScale;
		Effect.MakeEffect(Effect.ESCAPE, pos, scale);

		animScript.OnEscape();

		model.Escape();
		// Both cooldowns start at once, so healing is blocked for 15 to 20 timer units and the
		// skill for 10 to 15 right after escaping.
		healCoolTimer.StartTimer(HealCoolInitTime);
		skillCoolTimer.StartTimer(SkillCoolInitTime);

		// With a lover, she heads for that worker and a transform buf making the lover child is applied;
		// otherwise she wanders toward the nearest target.
		if (lover != null)
		{
			// Moves to the lover and gives them a transform buf with gonnaBeLover true, which
			// leads toward the lover child.
			MakeMovement(lover.GetMovableNode());

			lover.AddUnitBuf(new SlimeTransformBuf(lover, script: this, gonnaBeLover: true));
		}
		else
		{
			MakeMovement();
		}
	}

	public void OnJoin()
	{
		StopMovement();
		MakeMovement();
	}

	/// <summary>
	/// Each MakeMovement overload ends by calling animScript.OnMove, so the move animation starts
	/// whichever target is chosen.
	/// </summary>
	void MakeMovement(MovableObjectNode movable)
	{
		model.MoveToMovable(movable);
		animScript.OnMove();
	}

	void MakeMovement(SlimePawn nearestPawn)
	{
		if (nearestPawn != null)
		{
			MakeMovement(nearestPawn.movable);
		}
		else
		{
			MakeMovement();
		}
		animScript.OnMove();
	}

	/// <summary>
	/// Follows the lover child when there is one; otherwise moves toward the nearest target.
	/// </summary>
	void MakeMovement()
	{
		if (loverCreature == null)
		{
			MoveToNearest();
		}
		else
		{
			MakeMovement(loverCreature.movable);
		}
		animScript.OnMove();
	}

	protected override void StopMovement()
	{
		movable.StopMoving();
		animScript.OnStop();
	}

	public void OnLoverGen()
	{
		StopMovement();
		MakeMovement();
	}

	/// <summary>
	/// Returns null for anything that is not a worker. Otherwise it builds a child at the worker's
	/// node, escapes it, gives it the worker's facing and name, and records it as the lover or adds
	/// it to pawns. The worker's view is hidden. An exception is logged, and the child built so
	/// far, or null, is returned.
	/// </summary>
	public ChildCreatureModel MakeChildCreature(UnitModel origin, bool isLover)
	{
		WorkerModel worker = origin as WorkerModel;
		if (worker == null)
			return null;

		MovableObjectNode movable = origin.GetMovableNode();
		ChildCreatureModel childCreature = null;
		try
		{
			string scriptName = string.Empty;
			string prefabName = string.Empty;
			ChildInfo.GetChildInfo(isLover, out scriptName, out prefabName);
			long id = model.AddChildCreatureModel(scriptName, prefabName);
			childCreature = model.GetChildCreatureModel(id);
			
			// Assign places the child on the origin worker's movable node before it starts moving.
			childCreature.GetMovableNode().Assign(movable);
			childCreature.Unit.init = true;

			childCreature.GetMovableNode().StopMoving();
			childCreature.Escape();
			childCreature.GetMovableNode().SetDirection(origin.GetMovableNode().GetDirection());

			WorkerModel originWorker = origin as WorkerModel;
			SlimeCreature slimeOrigin = childCreature.script as SlimeCreature;
			if (originWorker != null)
			{
				if (slimeOrigin != null)
				{
					slimeOrigin.name = originWorker.name;
					if (isLover)
					{
						loverCreature = slimeOrigin as SlimeLover;
						// Restarts movement at once so the girl now follows the new lover child.
						OnLoverGen();
					}
					else
					{
						SlimePawn pawn = slimeOrigin as SlimePawn;
						if (pawn != null)
						{
							pawns.Add(pawn);
						}
					}
				}
				originWorker.GetWorkerUnit().gameObject.SetActive(false);
			}
		}
		catch (Exception e)
		{
			Debug.LogError(e);
		}

		return childCreature;
	}

	/// <summary>
	/// Acts in priority order each tick. It returns if dead, advances both cooldowns, and stops if
	/// busy. Below 60% HP, with the heal cooldown not running and a pawn found, it heals or
	/// approaches that pawn. Otherwise it uses the skill within 10, attacks within 1.5, or walks
	/// toward the target. For example, 500 of 1000 HP gives 0.5 &lt; 0.6, so it looks for a pawn.
	/// </summary>
	public override void UniqueEscape()
	{
		if (model.hp <= 0)
			return;

		base.UniqueEscape();
		healCoolTimer.RunTimer();
		skillCoolTimer.RunTimer();

		if (!IsMovable())
		{
			StopMovement();
			return;
		}

		if (model.hp / model.maxHp < HEAL_HP_CONDITION && !healCoolTimer.started)
		{
			var nearestPawn = GetNearestPawn();
			if (nearestPawn != null)
			{
				if (TryHeal(nearestPawn))
				{
					PrepareAttack(nearestPawn.model);
					StartHeal(nearestPawn);
				}
				else
				{
					MakeMovement(nearestPawn);
				}
				// Returns after finding a pawn, so no attack is tried that tick even if the pawn
				// is out of heal range.
				return;
			}
		}

		var target = GetAttackTarget();

		if (target == null)
		{
			// With no target it starts a wander only when not already moving, so an existing path
			// is not restarted every tick.
			if (!movable.IsMoving())
			{
				MakeMovement();
			}
		}
		else
		{
			if (!skillCoolTimer.started && IsInRange(target as UnitModel, 10f))
			{
				PrepareAttack(target as UnitModel);
				SkillStart();
			}
			else if (IsInRange(target as UnitModel, ATTACK_RANGE))
			{
				PrepareAttack(target as UnitModel);
				AttackStart();
			}
			else
			{
				MakeMovement(target.GetMovableNode());
			}
		}
	}

	/// <summary>
	/// If still escaped and alive when the lover child dies, she enrages once at full HP and
	/// suppresses all pawns.
	/// </summary>
	public void OnLoverCreatureDie()
	{
		loverCreature = null;
		if (model.IsEscapedOnlyEscape() && model.hp > 0)
		{
			if (state != State.ENRAGE)
			{
				Enrage();
			}
			ClearPawns();
			SoundMake(SoundKey.ANGRY);
		}
	}

	public override void OnSuppressed()
	{
		base.OnSuppressed();

		// The lover child is only told to die if it is still escaped.
		if (loverCreature != null && loverCreature.model.state == CreatureState.ESCAPE)
		{
			loverCreature.OnSlimeDie();
		}

		_phase = Phase.DEAD;
		_state = State.DEFAULT;
		ClearPawns();
		RemoveEnrageEffect();
	}

	void Enrage()
	{
		// The heal effect plays only if HP was below max, but HP is set to max either way.
		if (model.hp < model.maxHp)
		{
			MakeHealEffect();
		}
		model.hp = model.maxHp;
		_state = State.ENRAGE;

		Effect.MakeEffect(Effect.ENRAGE_START, animScript.enrageEffectPos);
		enrageEffect = Effect.MakeEffect(Effect.ENRAGE_BUF, animScript.gameObject);
	}

	void RemoveEnrageEffect()
	{
		if (enrageEffect != null)
		{
			GameObject.Destroy(enrageEffect);
		}
		enrageEffect = null;
	}

	/// <summary>
	/// Suppresses every listed pawn and then empties the pawns list.
	/// </summary>
	void ClearPawns()
	{
		foreach (SlimePawn pawn in pawns)
		{
			pawn.Suppressed();
		}
		pawns.Clear();
	}

	public override void OnReturn()
	{
		base.OnReturn();
		ParamInit();
	}

	void AttackStart()
	{
		_phase = Phase.ATTACKING;
		animScript.OnAttackStart();
	}

	void SkillStart()
	{
		_phase = Phase.SKILL;
		animScript.OnSkillStart();
	}

	/// <summary>
	/// While a lover child exists, its target is used even when null, and a null target makes her
	/// wander instead of searching nearby.
	/// </summary>
	UnitModel GetAttackTarget()
	{
		UnitModel attackTarget = null;
		if (loverCreature != null)
		{
			attackTarget = loverCreature.AttackTarget;
		}
		else
		{
			attackTarget = GetNearest(RECOGNIZE_RANGE, false);
		}

		return attackTarget;
	}

	/// <summary>
	/// The lover child's target counts only if it is within 2, in view and alive; otherwise the
	/// nearest unit within 2 is used.
	/// </summary>
	UnitModel GetAttackDamageTarget()
	{
		UnitModel attackTarget = null;
		if (loverCreature != null)
		{
			var target = loverCreature.AttackTarget;
			if (target != null && IsInRange(target, ATK_DMG_RANGE) && IsInView(target) && target.hp > 0)
			{
				attackTarget = target;
			}
		}
		if (attackTarget == null)
		{
			attackTarget = GetNearest(ATK_DMG_RANGE, true);
		}

		return attackTarget;
	}

	bool TryHeal(SlimePawn nearestPawn)
	{
		bool canHeal = false;
		var target = nearestPawn.model;
		float dist = GetDistance(target);
		if (dist <= HEAL_DIST)
		{
			return true;
		}

		return canHeal;
	}

	/// <summary>
	/// The heal runs for 7 to 8 timer units; IsMovable advances healTimer and calls FinishHeal when
	/// it ends.
	/// </summary>
	void StartHeal(SlimePawn nearestPawn)
	{
		_phase = Phase.HEALING;
		healTimer.StartTimer(HealTime);
		sacrifce = nearestPawn;

		animScript.OnStartHeal();
	}

	void FinishHeal()
	{
		if (sacrifce != null)
		{
			sacrifce.Sacrifice();
		}

		animScript.OnFinishHeal();
	}

	/// <summary>
	/// Healing happens here rather than in FinishHeal, followed by the heal cooldown and a motion
	/// delay.
	/// </summary>
	public void OnHealEnd()
	{
		_phase = Phase.DEFAULT;
		Heal();

		healCoolTimer.StartTimer(HealCoolTime);
		motionDelayTimer.StartTimer(MotionDelayTime);
	}

	/// <summary>
	/// Adds HealValue capped at max HP: with a max of 1000, 500 HP goes to 700, while 900 HP goes
	/// straight to 1000.
	/// </summary>
	void Heal()
	{
		if (model.hp <= 0)
			return;

		float lack = model.maxHp - model.hp;
		float heal = HealValue;
		if (lack > 0)
		{
			MakeHealEffect();
			if (lack > heal)
			{
				model.hp += heal;
			}
			else
			{
				model.hp = model.maxHp;
			}
		}
	}

	/// <summary>
	/// Looks only at units in her current passage and picks the escaped pawn creature strictly
	/// closer than 15; no passage means no pawn.
	/// </summary>
	SlimePawn GetNearestPawn()
	{
		SlimePawn script = null;

		if (currentPassage == null)
			return null;


		var targets = new List<MovableObjectNode>(currentPassage.GetEnteredTargets());
		CreatureModel min = null;
		float minDist = HEAL_RECOGNIZE_RANGE;
		foreach (var target in targets)
		{
			var creature = target.GetUnit() as CreatureModel;
			if (creature == null)
				continue;

			if (!creature.IsEscapedOnlyEscape())
				continue;

			if (!(creature.script is SlimePawn))
				continue;

			var dist = GetDistance(creature);
			if (dist < minDist)
			{
				min = creature;
				minDist = dist;
			}
		}

		if (min != null)
			script = min.script as SlimePawn;

		return script;
	}

	/// <summary>
	/// Besides checking, this advances the motion-delay and heal timers, so those timers only move
	/// while UniqueEscape reaches this point.
	/// </summary>
	bool IsMovable()
	{
		if (motionDelayTimer.started)
		{
			motionDelayTimer.RunTimer();
			return false;
		}
		if (IsAttacking())
		{
			return false;
		}
		if (IsHealing())
		{
			if (healTimer.RunTimer())
				FinishHeal();
			return false;
		}
		if (IsInSkill())
		{
			return false;
		}

		return true;
	}

	bool IsAttacking()
	{
		bool isAttacking = false;
		isAttacking = animScript.IsAttacking();
		return isAttacking;
	}

	bool IsHealing()
	{
		bool isHealing = false;
		isHealing = animScript.IsHealing();
		return isHealing;
	}

	bool IsInSkill()
	{
		bool isInSkill = false;
		isInSkill = animScript.IsInSkill();
		return isInSkill;
	}

	public override void OnAttackEnd()
	{
		base.OnAttackEnd();
		_phase = Phase.DEFAULT;
	}

	public void OnSkillEnd()
	{
		_phase = Phase.DEFAULT;
		// A motion delay and a 10 to 15 skill cooldown start together when the skill ends.
		motionDelayTimer.StartTimer(MotionDelayTime);
		skillCoolTimer.StartTimer(SkillCoolTime);
	}

	public override int OnBonusWorkProb()
	{
		UseSkill skill = model.currentSkill;
		if (skill != null)
		{
			AgentModel agent = skill.agent;
			// Work by the lover, other than UNTARGETABLE_ID work, gives a fixed bonus probability
			// of 10 instead of the base value.
			if (agent == lover && skill.skillTypeInfo.id != UNTARGETABLE_ID)
			{
				return LOVER_BONUS_WORK_PROB;
			}
		}

		return base.OnBonusWorkProb();
	}

	/// <summary>
	/// UnityEngine.Random.Range with float arguments includes both ends, so each read draws a new
	/// value within the paired constants.
	/// </summary>
	static float SkillCoolTime { get { return UnityEngine.Random.Range(_skillCoolTimeMin, _skillCoolTimeMax); } }
	static float SkillCoolInitTime { get { return UnityEngine.Random.Range(_skillCoolInitTimeMin, _skillCoolInitTimeMax); } }
	static float HealTime { get { return UnityEngine.Random.Range(_healTimeMin, _healTimeMax); } }
	static float HealCoolTime { get { return UnityEngine.Random.Range(_healCoolTimeMin, _healCoolTimeMax); } }
	static float HealCoolInitTime { get { return UnityEngine.Random.Range(_healCoolInitTimeMin, _healCoolInitTimeMax); } }
	static float HealValue { get { return UnityEngine.Random.Range(_healValueMin, _healValueMax); } }
	static float MentalHealValue { get { return UnityEngine.Random.Range(_mentalHealMin, _mentalHealMax); } }

	static DamageInfo AttackDmg { get { return new DamageInfo(_atkDmgType, _atkDmgMin, _atkDmgMax); } }
	static DamageInfo AttackEnrageDmg { get { return new DamageInfo(_atkEnrageDmgType, _atkEnrageDmgMin, _atkEnrageDmgMax); } }
	static DamageInfo SkillDmg { get { return new DamageInfo(_skillDmgType, _skillDmgMin, _skillDmgMax); } }
	static DamageInfo SkillEnrageDmg { get { return new DamageInfo(_skillEnrageDmgType, _skillEnrageDmgMin, _skillEnrageDmgMax); } }

	GameObject MakeHealEffect()
	{
		return MakeEffect(animScript.gameObject, HEAL_EFFECT_SRC, true);
	}

	/// <summary>
	/// When parented, the effect sits at zero local offset and unit local scale; otherwise it is
	/// placed on the effect layer at the given world position, scaled by the creature's current
	/// scale.
	/// </summary>
	GameObject MakeEffect(GameObject position, string src, bool setParent = true)
	{
		GameObject effect = Prefab.LoadPrefab(src);
		if (setParent)
		{
			effect.transform.SetParent(position.transform);
			effect.transform.localPosition = Vector3.zero;
			effect.transform.localScale = Vector3.one;
			effect.transform.localRotation = Quaternion.identity;
		}
		else
		{
			float scale = movable.currentScale;
			var localScale = Vector3.one * scale;
			effect.transform.SetParent(EffectLayer.currentLayer.transform);
			effect.transform.position = position.transform.position;
			effect.transform.localScale = localScale;
			effect.transform.localRotation = Quaternion.identity;
		}

		// Multiplies local z by the world x-to-z ratio so that world z matches world x; for
		// example, a world scale of (2, 2, 1) doubles local z.
		var rcpScale = effect.transform.lossyScale;
		var locScale = effect.transform.localScale;
		float unitScale = rcpScale.x / rcpScale.z;
		locScale.z *= unitScale;
		effect.transform.localScale = locScale;

		return effect;
	}

	public override void OnAttackDamageTimeCalled()
	{
		base.OnAttackDamageTimeCalled();
		var target = GetAttackDamageTarget();
		if (target != null)
		{
			// The enraged state switches to the 20 to 32 damage range; the default state uses 15
			// to 25.
			var dmg = state == State.DEFAULT ? AttackDmg : AttackEnrageDmg;
			GiveDamage(target, dmg);
			WorkerModel worker = target as WorkerModel;
			// Killed workers get a transform buf turning the corpse into a plain (not lover) child
			// creature.
			if (worker != null && worker.IsDead())
			{
				// A worker killed by this hit gets a non-lover transform buf, which leads toward a
				// pawn child.
				worker.AddUnitBuf(new SlimeTransformBuf(worker, script: this, gonnaBeLover: false));
			}
		}
	}

	/// <summary>
	/// A hit counts only for a non-null target whose node IsHostile accepts.
	/// </summary>
	public bool CheckIfProjectileHit(UnitModel target)
	{
		if (target == null)
			return false;

		var node = target.GetMovableNode();
		if (!IsHostile(node))
			return false;


		return true;
	}

	public void OnProjectileHit(UnitModel target)
	{
		var dmg = state == State.DEFAULT ? SkillDmg : SkillEnrageDmg;

		var node = target.GetMovableNode();
		var pos = node.GetCurrentViewPosition();
		var scale = node.currentScale;
		Effect.MakeEffect(Effect.PROJECTILE_HIT, pos, scale);
		GiveDamage(target, dmg);
		WorkerModel worker = target as WorkerModel;
		if (worker != null)
		{
			// Killed workers are queued for transformation, while survivors get the projectile
			// debuf instead.
			if (worker.IsDead())
				worker.AddUnitBuf(new SlimeTransformBuf(worker, script: this, gonnaBeLover: false));
			else
				worker.AddUnitBuf(new SlimeProjectileDebuf(worker, script: this));
		}

		SoundMake(SoundKey.LOVE);
	}

}

/// <summary>
/// Lives on the lover worker. Every 15 timer units it restores 30 mental, and while the worker is
/// in a passage it tries to give pawn bufs to nearby workers every 10. Destroying it clears
/// SlimeGirl's lover, and the lover's death also zeroes her counter.
/// </summary>
public class SlimeLoverBuf : UnitBuf
{
	const float MENTAL_HEAL_TIME = 15f;
	const float INFEST_TIME = 10f;
	const float INFEST_PAUSE_TIME = 30f;
	const float INFEST_PROB = 0.25f;
	const float _mentalHealMin = 30f;
	const float _mentalHealMax = 30f;

	WorkerModel worker;
	SlimeGirl script;

	Timer mentalHealTimer = new Timer();
	Timer infestTimer = new Timer();
	Timer infestPauseTimer = new Timer();

	/// <summary>
	/// ONLY_ONE together with an infinite remainTime keeps a single copy on the worker until
	/// something destroys it.
	/// </summary>
	public SlimeLoverBuf(WorkerModel worker, SlimeGirl script)
	{
		this.worker = worker;
		this.script = script;

		this.type = UnitBufType.SLIMEGIRL_LOVER;
		this.duplicateType = BufDuplicateType.ONLY_ONE;
		mentalHealTimer.StartTimer(MENTAL_HEAL_TIME);
		infestTimer.StartTimer(INFEST_TIME);

		remainTime = float.PositiveInfinity;

		if (worker != null)
		{
			SlimeCreature.Effect.MakeEffect(SlimeCreature.Effect.GIVE_LOVER_BUF, worker.GetWorkerUnit().gameObject);
		}
	}

	static float MentalHealValue { get { return UnityEngine.Random.Range(_mentalHealMin, _mentalHealMax); } }

	public override void OnUnitDie()
	{
		base.OnUnitDie();
		script.OnLoverDie();

		Destroy();
	}

	/// <summary>
	/// Stops infesting and starts a 30-unit pause; FixedUpdate keeps the infest timer stopped until
	/// the pause ends.
	/// </summary>
	public void OnSuccessWork()
	{
		infestTimer.StopTimer();
		infestPauseTimer.StartTimer(INFEST_PAUSE_TIME);
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		script.RemoveLover();
	}

	public override void FixedUpdate()
	{
		base.FixedUpdate();
		if (worker != null)
		{
			// The buf removes itself once the lover turns betrayer, loses control, gets an
			// uncontrolled action or dies.
			if (worker.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER) ||
				worker.CannotControll() || worker.unconAction != null || worker.IsDead())
			{
				Destroy();
				return;
			}

			if (mentalHealTimer.RunTimer())
				MentalHeal();

			if (worker.GetMovableNode().currentPassage != null)
			{
				if (infestPauseTimer.started)
				{
					infestPauseTimer.RunTimer();
					infestTimer.StopTimer();
				}
				else
				{
					//start timer
					if (!infestTimer.started)
						infestTimer.StartTimer(INFEST_TIME);

					if (infestTimer.RunTimer())
						Infest();
				}
			}
		}
	}

	void Infest()
	{
		// The next 10-unit cycle starts before targets are chosen, so infesting repeats at a
		// steady rate.
		infestTimer.StartTimer(INFEST_TIME);
		if (worker != null)
		{
			SlimeCreature.Effect.MakeEffect(SlimeCreature.Effect.LOVER_INFEST, worker.GetWorkerUnit().gameObject);
		}

		var passage = worker.GetMovableNode().currentPassage;
		if (passage != null)
		{
			var entered = new List<MovableObjectNode>(passage.GetEnteredTargets());
			var targets = new List<WorkerModel>();

			foreach (var target in entered)
			{
				// Inside this loop, worker is the candidate and not the lover, who is left out
				// anyway because they carry the lover buf.
				var worker = target.GetUnit() as WorkerModel;
				if (worker == null)
					continue;

				if (worker.IsDead())
					continue;

				if (worker.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER))
					continue;

				if (worker.HasUnitBuf(UnitBufType.SLIMEGIRL_TRANSFORM))
					continue;

				if (worker.HasUnitBuf(UnitBufType.SLIMEGIRL_LOVER))
					continue;

				if (worker.HasUnitBuf(UnitBufType.SLIMEGIRL_PAWN))
					continue;

				if (worker.CannotControll() || worker.unconAction != null)
					continue;

				targets.Add(worker);
			}

			foreach (var target in targets)
			{
				// Each eligible worker is rolled for separately at 25%, so 8 eligible workers give
				// 2 pawns on average.
				if (UnityEngine.Random.value < INFEST_PROB)
				{
					Infest(target);
				}
			}
		}
	}

	void Infest(WorkerModel target)
	{
		target.AddUnitBuf(new SlimePawnBuf(target, script));
	}

	void MentalHeal()
	{
		// Restarts the 15-unit timer before healing, so the heal repeats for as long as the buf
		// lasts.
		mentalHealTimer.StartTimer(MENTAL_HEAL_TIME);
		if (worker != null)
		{
			worker.RecoverMental(MentalHealValue);
		}
	}
}
