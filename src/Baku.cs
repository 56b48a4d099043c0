/*
 * Drives a creature that escapes as a slow sheep and becomes a fast chicken when hit. Stage hooks,
 * returns and suppression all go through ParamInit, which restores the sheep form with its timers
 * stopped. While escaped, UniqueEscape runs each tick and dispatches on _state. The sheep roams,
 * puts nearby workers to sleep and walks home when its return window ends. The chicken roams and
 * cries, hurting its passage and annoying sleepers. Sleeping workers are woken through two queues,
 * which their animation events drain in order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Baku : CreatureBase
{
	private const float _motionDelayMin = 0.50f;

	private const float _motionDelayMax = 1f;

	/// <summary>
	/// Min and max are equal, so cryTime is always 4 seconds; BecomeChicken also reuses _cryTimeMin
	/// as its motion delay.
	/// </summary>
	private const float _cryTimeMin = 4;

	private const float _cryTimeMax = 4;

	private const float _cryCoolTimeMin = 6;

	private const float _cryCoolTimeMax = 8;

	private const float _cryInitCoolTimeMin = 4;

	private const float _cryInitCoolTimeMax = 7;

	private const float _sheepReturnTimeMin = 50;

	private const float _sheepReturnTimeMax = 70;

	private const float _sleepCoolTimeMin = 10;

	private const float _sleepCoolTimeMax = 15;

	private const float _sleepInitCoolTimeMin = 10;

	private const float _sleepInitCoolTimeMax = 15;

	private const float _soundTimeMin = 6;

	private const float _soundTimeMax = 10;

	private const int _cryDmgMin = 3;

	private const int _cryDmgMax = 5;

	private const RwbpType _cryDmgType = RwbpType.W;

	private const int _qliphothMax = 2;

	/// <summary>
	/// Agents with temperanceLevel below 2 die when work on this creature is released.
	/// </summary>
	private const int _agentSleepConditionInWork = 2;

	private const int _sheepSkillAmmo = 5;

	private const float _sheepMovement = 1;

	private const float _chickenMovement = 3;

	private const string _effectSrc = "Effect/Creature/Baku/";

	private const string _effect_sheep_skill = "BakuSheepSkillObject";

	private const string _effect_sheep_skill_bg = "BakuSheepSkillBg";

	private const string _effect_chicken_cry = "BakuChickenCryEffect";

	private BakuState _state;

	private BakuAnim _animScript;

	private Timer motionDelayTimer = new Timer();

	private Timer cryTimer = new Timer();

	private Timer cryCoolTimer = new Timer();

	private Timer sheepReturnTimer = new Timer();

	private Timer sleepCoolTimer = new Timer();

	private Timer soundTimer = new Timer();

	/// <summary>
	/// OnWorkerAnimCalled pops one worker per animation event, so the guards in WakeWorker and
	/// AnnoyWorker keep each worker in at most one queue, once.
	/// </summary>
	private Queue<WorkerModel> annoyed = new Queue<WorkerModel>();

	private Queue<WorkerModel> wakeup = new Queue<WorkerModel>();

	/// <summary>
	/// Each read draws a fresh random duration between its bounds.
	/// </summary>
	private static float motionDelay
	{
		get
		{
			return UnityEngine.Random.Range(_motionDelayMin, _motionDelayMax);
		}
	}

	private static float cryTime
	{
		get
		{
			return UnityEngine.Random.Range(_cryTimeMin, _cryTimeMax);
		}
	}

	private static float cryCoolTime
	{
		get
		{
			return UnityEngine.Random.Range(_cryCoolTimeMin, _cryCoolTimeMax);
		}
	}

	private static float cryInitCoolTime
	{
		get
		{
			return UnityEngine.Random.Range(_cryInitCoolTimeMin, _cryInitCoolTimeMax);
		}
	}

	private static float sheepReturnTime
	{
		get
		{
			return UnityEngine.Random.Range(_sheepReturnTimeMin, _sheepReturnTimeMax);
		}
	}

	private static float sleepCoolTime
	{
		get
		{
			return UnityEngine.Random.Range(_sleepCoolTimeMin, _sleepCoolTimeMax);
		}
	}

	private static float sleepInitCoolTime
	{
		get
		{
			return UnityEngine.Random.Range(_sleepInitCoolTimeMin, _sleepInitCoolTimeMax);
		}
	}

	private static float soundTime
	{
		get
		{
			return UnityEngine.Random.Range(_soundTimeMin, _soundTimeMax);
		}
	}

	/// <summary>
	/// Builds a new W-type 3 to 5 damage range on each read.
	/// </summary>
	private static DamageInfo cryDmg
	{
		get
		{
			return new DamageInfo(_cryDmgType, _cryDmgMin, _cryDmgMax);
		}
	}

	public BakuAnim animScript
	{
		get
		{
			if (_animScript == null)
			{
				_animScript = Unit.animTarget as BakuAnim;
			}

			return _animScript;
		}
	}

	public override void OnViewInit(CreatureUnit unit)
	{
		base.OnViewInit(unit);
		animScript.SetScript(this);
		ParamInit();
	}

	/// <summary>
	/// Resets to the sheep form, stops every timer except motionDelayTimer and resets the qliphoth
	/// counter.
	/// </summary>
	public override void ParamInit()
	{
		base.ParamInit();
		BecomeSheep();
		animScript.Init();
		sheepReturnTimer.StopTimer();
		cryCoolTimer.StopTimer();
		sleepCoolTimer.StopTimer();
		cryTimer.StopTimer();
		soundTimer.StopTimer();
		model.ResetQliphothCounter();
	}

	public override void OnStageStart()
	{
		base.OnStageStart();
		ParamInit();
		// Replacing the queues drops any worker still waiting for an event from the last stage.
		annoyed = new Queue<WorkerModel>();
		wakeup = new Queue<WorkerModel>();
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

	public override void ActivateQliphothCounter()
	{
		base.ActivateQliphothCounter();
		Escape();
	}

	/// <summary>
	/// A sheep is never auto-suppressed.
	/// </summary>
	public override bool IsAutoSuppressable()
	{
		return base.IsAutoSuppressable() && _state != BakuState.SHEEP;
	}

	public override void OnReleaseWork(UseSkill skill)
	{
		base.OnReleaseWork(skill);
		AgentModel agent = skill.agent;
		// Example: a living, non-invincible agent at temperanceLevel 1 plays the Baku death
		// animation and dies, while an agent at level 2 is spared.
		if (agent.temperanceLevel < _agentSleepConditionInWork && !agent.IsDead() && !agent.invincible)
		{
			agent.GetWorkerUnit().animChanger.ChangeAnimatorWithUniqueFace(WorkerSpine.AnimatorName.BakuAgentDead, false);
			agent.Die();
		}

		if (skill.GetCurrentFeelingState() == CreatureFeelingState.BAD)
		{
			model.SubQliphothCounter();
		}
	}

	public override void OnTakeDamage(UnitModel actor, DamageInfo dmg, float value)
	{
		base.OnTakeDamage(actor, dmg, value);
		// Only a sheep reacts here: officer hits and the blow that takes hp to 0 or below leave it
		// a sheep, and any other hit makes it a chicken.
		if (_state == BakuState.SHEEP)
		{
			if (actor is OfficerModel)
			{
				return;
			}

			if (model.hp <= 0)
			{
				return;
			}

			BecomeChicken();
		}
	}

	public override void Escape()
	{
		base.Escape();
		// The sheep roams for 50 to 70 seconds and waits 10 to 15 seconds before its first sleep
		// skill.
		sheepReturnTimer.StartTimer(sheepReturnTime);
		model.Escape();
		sleepCoolTimer.StartTimer(sleepInitCoolTime);
		animScript.OnEscape();
	}

	public override bool OnAfterSuppressed()
	{
		sheepReturnTimer.StopTimer();
		cryCoolTimer.StopTimer();
		sleepCoolTimer.StopTimer();
		cryTimer.StopTimer();
		soundTimer.StopTimer();

		return base.OnAfterSuppressed();
	}

	public override void OnReturn()
	{
		base.OnReturn();
		ParamInit();
	}

	public override void UniqueEscape()
	{
		base.UniqueEscape();
		if (model.hp <= 0)
		{
			return;
		}

		switch (_state)
		{
			case BakuState.SHEEP:
				FixedUpdate_Sheep();
				break;
			case BakuState.CHICKEN:
				FixedUpdate_Chicken();
				break;
		}
	}

	private void FixedUpdate_Sheep()
	{
		// When the window ends, the path is dropped and MakeMovement reroutes; with the timer no
		// longer started, Movement_Sheep now targets the room.
		if (sheepReturnTimer.RunTimer())
		{
			StopMovement();
			MakeMovement();
		}

		// The cooldown only ticks while the sheep is in a passage outside an elevator, because
		// RunTimer is evaluated last in the condition.
		if (sleepCoolTimer.started && currentPassage != null && !movable.InElevator() && sleepCoolTimer.RunTimer())
		{
			ActivateSkill_Sheep();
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

		// After the window, the sheep checks each tick whether it is home.
		if (!sheepReturnTimer.started)
		{
			CheckReturn();
		}
	}

	private void FixedUpdate_Chicken()
	{
		// IsMovable ticks the motion delay and cry timers, so it must run first and once per tick;
		// while it returns false, the sound and cry countdowns pause.
		if (!IsMovable())
		{
			StopMovement();
			return;
		}

		if (soundTimer.RunTimer())
		{
			ChickenDefaultSound();
		}

		if (cryCoolTimer.started && currentPassage != null && !movable.InElevator() && cryCoolTimer.RunTimer())
		{
			ActivateSkill_Chicken();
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

	private void CheckReturn()
	{
		// Reaching the room node ends the escape with suppressReturnTimer set to 9; until then, a
		// stopped sheep is sent home again.
		if (movable.GetCurrentNode() == model.GetRoomNode())
		{
			model.Suppressed();
			model.suppressReturnTimer = 9f;
		}
		else if (!movable.IsMoving())
		{
			model.MoveToNode(model.GetRoomNode());
		}
	}

	/// <summary>
	/// Triples speed, freezes the chicken for the 4-second motion delay, flips its facing, and
	/// schedules the first cry in 4 to 7 seconds and the first sound in 6 to 10.
	/// </summary>
	public void BecomeChicken()
	{
		_state = BakuState.CHICKEN;
		model.movementScale = _chickenMovement;
		animScript.TransformToChicken();
		motionDelayTimer.StartTimer(_cryTimeMin);

		StopMovement();
		UnitDirection direction;
		if (model.GetDirection() == UnitDirection.LEFT)
		{
			direction = UnitDirection.RIGHT;
		}
		else
		{
			direction = UnitDirection.LEFT;
		}
		movable.SetDirection(direction);
		cryCoolTimer.StartTimer(cryInitCoolTime);
		soundTimer.StartTimer(soundTime);
	}

	public void BecomeSheep()
	{
		_state = BakuState.SHEEP;
		model.movementScale = _sheepMovement;
		animScript.TransformToSheep();

	}

	private void MakeMovement()
	{
		switch (_state)
		{
			case BakuState.SHEEP:
				Movement_Sheep();
				break;
			case BakuState.CHICKEN:
				Movement_Chicken();
				break;
		}

		animScript.OnMove();
	}

	private void Movement_Sheep()
	{
		// During the window, the sheep wanders between roaming points; afterwards it heads to its
		// room.
		if (sheepReturnTimer.started)
		{
			MapNode roamingNode = MapGraph.instance.GetCreatureRoamingPoint();
			model.MoveToNode(roamingNode);
		}
		else
		{
			MapNode roomNode = model.roomNode;
			model.MoveToNode(roomNode);
		}
	}

	private void Movement_Chicken()
	{
		MapNode roamingNode = MapGraph.instance.GetCreatureRoamingPoint();
		model.MoveToNode(roamingNode);
	}

	private void StopMovement()
	{
		movable.StopMoving();
		animScript.OnStop();
	}

	/// <summary>
	/// Fires five projectiles, puts each worker in the passage that passes CheckSleep to sleep,
	/// plays the background effect and restarts the 10 to 15 second cooldown.
	/// </summary>
	private void ActivateSkill_Sheep()
	{
		for (int i = 0; i < _sheepSkillAmmo; i++)
		{
			SkillShoot_Sheep();
		}

		//Sleep worker
		PassageObjectModel currentPassage0 = currentPassage;
		if (currentPassage0 != null)
		{
			foreach (MovableObjectNode item in currentPassage0.GetEnteredTargets(movable))
			{
				UnitModel unit = item.GetUnit();
				WorkerModel worker = unit as WorkerModel;
				if (worker != null && CheckSleep(worker))
				{
					SleepWorker(worker);
				}
			}
		}

		animScript.OnActivateSkill_Sheep();
		MakeEffect(_effect_sheep_skill_bg, animScript.body, true);

		sleepCoolTimer.StartTimer(sleepCoolTime);
	}

	private void SkillShoot_Sheep()
	{
		GameObject gameObject = MakeEffect(_effect_sheep_skill, animScript.body, true);
		BakuSheepSkill component = gameObject.GetComponent<BakuSheepSkill>();
		if (component == null)
		{
			return;
		}

		component.script = this;
		component.Enable();
	}

	/// <summary>
	/// The cry is timed by OnStartCrying and ended through IsMovable, after which OnSkillEnd
	/// restarts the cooldowns.
	/// </summary>
	private void ActivateSkill_Chicken()
	{
		StopMovement();
		animScript.OnStartSkill();
		soundTimer.StopTimer();
	}

	public void OnStartCrying()
	{
		cryTimer.StartTimer(cryTime);
	}

	private void EndCrying()
	{
		animScript.EndCrying();
	}

	/// <summary>
	/// After a cry, the next cry waits 6 to 8 seconds, movement waits 0.5 to 1 second and idle
	/// sounds wait 6 to 10 seconds.
	/// </summary>
	public void OnSkillEnd()
	{
		cryCoolTimer.StartTimer(cryCoolTime);
		motionDelayTimer.StartTimer(motionDelay);
		soundTimer.StartTimer(soundTime);
	}

	/// <summary>
	/// Hurts every living unit in the chicken's passage; workers among them also go to AnnoyWorker,
	/// which ignores any not under Uncontrollable_Baku.
	/// </summary>
	public void OnCryDamage()
	{
		PassageObjectModel currentPassage0 = currentPassage;
		if (currentPassage0 == null)
		{
			return;
		}

		foreach (MovableObjectNode item in currentPassage0.GetEnteredTargets(movable))
		{
			UnitModel unit = item.GetUnit();
			WorkerModel workerModel = unit as WorkerModel;
			if (unit == null)
			{
				// A null or dead unit is skipped, and the loop goes on to the remaining units.
				continue;
			}

			if (unit.hp <= 0)
			{
				continue;
			}

			unit.TakeDamage(model, cryDmg);
			DamageParticleEffect damageParticleEffect0 = DamageParticleEffect.Invoker(unit, cryDmg.type, model);
			if (!(workerModel != null))
			{
				continue;
			}

			AnnoyWorker(workerModel);
		}

		MakeEffect(_effect_chicken_cry, animScript.mouth, true);
	}

	private void ChickenDefaultSound()
	{
		animScript.ChickenSound();
		soundTimer.StartTimer(soundTime);
	}

	/// <summary>
	/// Global effects take the pivot's world position at scale 1; local ones are parented at the
	/// pivot's origin and scaled by the creature's current scale.
	/// </summary>
	private GameObject MakeEffect(string src, GameObject pivot, bool isGlobal = true)
	{
		float num = 1;
		GameObject prefab = Prefab.LoadPrefab(_effectSrc + src);
		if (!isGlobal)
		{
			prefab.transform.SetParent(pivot.transform);
			prefab.transform.localPosition = Vector3.zero;
			num = movable.currentScale;
		}
		else
		{
			prefab.transform.position = pivot.transform.position;
		}

		prefab.transform.localScale = Vector3.one * num;
		prefab.transform.localRotation = Quaternion.identity;

		return prefab;
	}

	private bool IsMovable()
	{
		// After BecomeChicken, the 4-second delay blocks movement and is ticked here until done;
		// after that, skill animations do the blocking.
		if (motionDelayTimer.started)
		{
			motionDelayTimer.RunTimer();
			return false;
		}
		
		if (IsInSkill())
		{
			if (IsCrying())
			{
				if (cryTimer.RunTimer())
				{
					EndCrying();
				}
			}
			return false;
		}
		return true;
	}

	private bool IsInSkill()
	{
		return animScript.IsInSkill();
	}

	private bool IsCrying()
	{
		return animScript.IsCrying();
	}

	/// <summary>
	/// Hands the worker to Uncontrollable_Baku and routes its animation events to
	/// OnWorkerAnimCalled; any exception is logged and not rethrown.
	/// </summary>
	public void SleepWorker(WorkerModel worker)
	{
		try
		{
			worker.LoseControl();
			worker.StopAction();
			if (worker.GetMovableNode() != null)
			{
				worker.GetMovableNode().StopMoving();
			}

			worker.SetUncontrollableAction(new Uncontrollable_Baku(worker, this));
			worker.GetWorkerUnit().animChanger.ChangeAnimatorWithUniqueFace(WorkerSpine.AnimatorName.BakuAgentDead, false);
			worker.GetWorkerUnit().animEventHandler.SetAnimEvent(OnWorkerAnimCalled);
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
	}

	/// <summary>
	/// Queues a worker under Uncontrollable_Baku for waking, unless it is already flagged or queued
	/// for waking or annoyance; the worker stays invincible until its event arrives.
	/// </summary>
	public void WakeWorker(WorkerModel worker)
	{
		if (worker == null)
		{
			return;
		}

		if (!(worker.unconAction is Uncontrollable_Baku))
		{
			return;
		}

		if (worker.workerAnimator.GetBool("Annoyed"))
		{
			return;
		}
		
		if (worker.workerAnimator.GetBool("WakeUp"))
		{
			return;
		}
		
		if (wakeup.Contains(worker))
		{
			return;
		}

		if (annoyed.Contains(worker))
		{
			return;
		}

		wakeup.Enqueue(worker);
		worker.SetInvincible(true);
		worker.workerAnimator.SetBool("WakeUp", true);
	}

	private void WakedWorkerWakeUp(WorkerModel worker)
	{
		if (worker == null)
		{
			return;
		}

		worker.GetControl();
		worker.SetInvincible(false);
	}

	/// <summary>
	/// Uses the same guards as WakeWorker, but marks the worker annoyed and tells its
	/// Uncontrollable_Baku through OnAnnoyed.
	/// </summary>
	public void AnnoyWorker(WorkerModel worker)
	{
		if (worker == null)
		{
			return;
		}

		Uncontrollable_Baku component = worker.unconAction as Uncontrollable_Baku;
		if (component == null)
		{
			return;
		}

		if (worker.workerAnimator.GetBool("WakeUp"))
		{
			return;
		}

		if (worker.workerAnimator.GetBool("Annoyed"))
		{
			return;
		}
		
		if (wakeup.Contains(worker))
		{
			return;
		}

		if (annoyed.Contains(worker))
		{
			return;
		}

		annoyed.Enqueue(worker);
		worker.SetInvincible(true);
		component.OnAnnoyed();
		worker.workerAnimator.SetBool("Annoyed", true);
	}

	/// <summary>
	/// An annoyed worker wakes into panic with mental set to 0, unless it holds
	/// DEATH_ANGEL_BETRAYER, in which case it only regains control and stays invincible.
	/// </summary>
	private void AnnoyedWorkerWakeUp(WorkerModel worker)
	{
		if (worker == null)
		{
			return;
		}

		worker.GetControl();
		if (!worker.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER))
		{
			worker.invincible = false;
			worker.mental = 0f;
			worker.Panic();
		}
	}
	
	/// <summary>
	/// Sleep needs a controllable, calm, living, non-invincible worker with no uncontrollable
	/// action, standing in a passage outside an elevator, without DEATH_ANGEL_BETRAYER, and not an
	/// agent using a skill.
	/// </summary>
	public bool CheckSleep(WorkerModel worker)
	{
		AgentModel agentModel = worker as AgentModel;
		if (worker == null)
		{
			return false;
		}

		if (worker.CannotControll())
		{
			return false;
		}

		if (worker.unconAction != null)
		{
			return false;
		}

		if (worker.IsDead())
		{
			return false;
		}

		if (worker.IsPanic())
		{
			return false;
		}

		if (worker.GetMovableNode().InElevator())
		{
			return false;
		}

		if (worker.GetMovableNode().currentPassage == null)
		{
			return false;
		}

		if (agentModel != null && agentModel.currentSkill != null)
		{
			return false;
		}

		if (worker.invincible)
		{
			return false;
		}

		if (worker.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER))
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Code 1000600 releases the oldest queued wake-up and 1000601 the oldest annoyed worker, which
	/// relies on events arriving in queue order; other codes are ignored.
	/// </summary>
	public void OnWorkerAnimCalled(int i)
	{
		switch (i)
		{
			case 1000600:
				WorkerModel worker = wakeup.Dequeue();
				WakedWorkerWakeUp(worker);
				break;
			case 1000601:
				WorkerModel worker0 = annoyed.Dequeue();
				AnnoyedWorkerWakeUp(worker0);
				break;
		}
	}

	private enum BakuState
	{
		SHEEP = 0,
		CHICKEN = 1
	}
}
