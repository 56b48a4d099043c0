/*
 * Runs the creature's attraction and transformation cycle. A worker's work stack rises by 20 for
 * each work on this creature and falls by 20 for each work elsewhere; at 100, or when the Qliphoth
 * counter activates, casting starts and workers are put under an uncontrollable walk toward the
 * creature. The first worker to arrive is kept and the rest are released and panicked. Timers then
 * delay the transformation, spawn a child creature from that worker, and finally call Reset. Every
 * fixed update also fades the room's spore filter overlay, and any phase other than DEFAULT blocks
 * work.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class YoungPrince : CreatureBase, IObserver
{
	public enum YoungPricePhase
	{
		DEFAULT,
		CASTING_1ST,
		CASTING_2ND
	}

	private const int _qliphothMax = 2;

	private const long _targetSkill = 2L;

	private const float transformDelayTime = 8.5f;

	private const float transformTime = 10.5f;

	private const float filterBlinkTime = 10f;

	private const float filterIncreaseTime = 2.8f;

	private const float filterDecreaseTime = 2.4f;

	private const int _addedStack = 20;

	private const int _removedStack = 20;

	private const int _transformStack = 100;

	private const string sound_Default = "Default";

	private const string sound_Act1 = "Active1";

	private const string sound_Act2 = "Active2";

	private const string sound_Change = "Change";

	private float filterAlpha;

	private float subAlpha;

	/// <summary>
	/// Holds the work type from two releases ago, and oldWorkId the previous one; 2 is used both as
	/// "no entry" and as the skill id that breaks a run.
	/// </summary>
	private long oldOldWorkId;

	private long oldWorkId;

	private bool skillInit;

	/// <summary>
	/// Set after three releases in a row with no skill id 2; consumed in OnWorkCoolTimeEnd to lower
	/// the Qliphoth counter once.
	/// </summary>
	private bool gonnaSub;

	private Timer transformDelayTimer;

	private Timer transformTimer;

	private Timer filterBlinkTimer;

	private Timer filterIncreaseTimer;

	private Timer filterDecreaseTimer;

	private Text filterText;

	/// <summary>
	/// Holds the work stack per worker: +20 per release on this creature, -20 per release on
	/// another one. A worker is removed once their stack reaches 0 or less.
	/// </summary>
	private Dictionary<WorkerModel, int> workStack;

	private List<WorkerModel> attracted;

	/// <summary>
	/// Holds four slots, though only indices 0 to 2 (Default, Active1, Active2) are stored by
	/// MakeSound; Change sounds are not kept.
	/// </summary>
	private SoundEffectPlayer[] soundList;

	public IsolateFilter sporeFilter;

	private YoungPricePhase _phase;

	/// <summary>
	/// Holds the first attracted worker to reach the creature; null means no one has arrived yet,
	/// and the filter fade speeds depend on it.
	/// </summary>
	private WorkerModel arrived;

	private YoungPrinceAnim _animScript;

	public YoungPrinceAnim animScript
	{
		get
		{
			// The cast yields null if animTarget is not a YoungPrinceAnim, in which case the
			// lookup is retried on the next access.
			if (_animScript == null)
			{
				_animScript = Unit.animTarget as YoungPrinceAnim;
			}
			return _animScript;
		}
	}

	public YoungPrince()
	{
		transformDelayTimer = new Timer();
		transformTimer = new Timer();
		filterBlinkTimer = new Timer();
		filterIncreaseTimer = new Timer();
		filterDecreaseTimer = new Timer();
		workStack = new Dictionary<WorkerModel, int>();
		attracted = new List<WorkerModel>();
		soundList = new SoundEffectPlayer[4];
		oldOldWorkId = 2L;
		oldWorkId = 2L;
	}

	public override bool HasRoomCounter()
	{
		return true;
	}

	/// <summary>
	/// Reaching the counter's trigger both runs the base behaviour and attracts up to four random
	/// eligible workers.
	/// </summary>
	public override void ActivateQliphothCounter()
	{
		base.ActivateQliphothCounter();
		Attract();
	}

	public override bool OnOpenWorkWindow()
	{
		if (_phase != YoungPricePhase.DEFAULT)
		{
			return false;
		}
		return base.OnOpenWorkWindow();
	}

	public override bool IsWorkable()
	{
		if (_phase != YoungPricePhase.DEFAULT)
		{
			return false;
		}
		return base.IsWorkable();
	}

	public override void RoomSpriteInit()
	{
		base.RoomSpriteInit();
		// Clears the default state sprite so that only the new spore filter, created from the same
		// state filter, is drawn. Its alpha starts at 0, so it is invisible until RefreshFilter
		// raises it.
		base.Unit.room.StateFilter.renderSprite = null;
		sporeFilter = base.Unit.room.AddFilter(base.Unit.room.StateFilter);
		sporeFilter.renderAnim.enabled = false;
		filterAlpha = 0f;
		sporeFilter.renderColor = new Color(1f, 1f, 1f, filterAlpha + subAlpha);
		sporeFilter.transform.GetChild(0).gameObject.SetActive(true);
		sporeFilter.transform.GetChild(0).GetComponent<Canvas>().sortingOrder = sporeFilter.GetComponent<SpriteRenderer>().sortingOrder;
		filterText = sporeFilter.transform.GetChild(0).GetComponentInChildren<Text>();
		filterText.color = new Color(1f, 0.98f, 0.92f);
		filterText.gameObject.SetActive(false);
		// Picks the overlay label and its offset by language; every code other than "kr" gets the
		// English text.
		switch (GlobalGameManager.instance.GetCurrentLanguage())
		{
		case "kr":
			filterText.text = $"직원{Environment.NewLine}매혹중";
			filterText.gameObject.transform.localPosition = new Vector3(14f, 0f, 0f);
			break;
		case "en":
			filterText.text = $"Employee{Environment.NewLine}Under The Spell";
			filterText.gameObject.transform.localPosition = new Vector3(14f, 0.5f, 0f);
			break;
		default:
			filterText.text = $"Employee{Environment.NewLine}Under The Spell";
			filterText.gameObject.transform.localPosition = new Vector3(14f, 0.5f, 0f);
			break;
		}
		sporeFilter.renderSprite = Resources.Load<Sprite>("Sprites/CreatureSprite/Isolate/Skill/" + model.metadataId);
	}

	public override void OnViewInit(CreatureUnit unit)
	{
		base.OnViewInit(unit);
		animScript.SetScript(this);
		ParamInit();
		RemoveSound();
	}

	/// <summary>
	/// Stops all five timers and clears history and alphas, then calls Reset, which also returns
	/// the phase to DEFAULT and resets the Qliphoth counter.
	/// </summary>
	public override void ParamInit()
	{
		base.ParamInit();
		skillInit = false;
		gonnaSub = false;
		arrived = null;
		oldOldWorkId = 2L;
		oldWorkId = 2L;
		filterAlpha = 0f;
		subAlpha = 0f;
		transformDelayTimer.StopTimer();
		transformTimer.StopTimer();
		filterBlinkTimer.StopTimer();
		filterIncreaseTimer.StopTimer();
		filterDecreaseTimer.StopTimer();
		Reset();
	}

	public override void OnStageStart()
	{
		base.OnStageStart();
		ParamInit();
		// Stacks do not carry over between stages. Subscribing here is what lets OnNotice see work
		// releases on other creatures.
		workStack = new Dictionary<WorkerModel, int>();
		Notice.instance.Observe(NoticeName.OnReleaseWork, this);
	}

	public override void OnStageEnd()
	{
		base.OnStageEnd();
		CancelAttract();
		RemoveSound();
	}

	/// <summary>
	/// Handles releases on other creatures only. For example, a worker at 40 who then works on a
	/// different creature drops to 20, and a worker at 20 is removed from the dictionary.
	/// </summary>
	public void OnNotice(string notice, params object[] param)
	{
		try
		{
			if (notice == NoticeName.OnReleaseWork && param.Length != 0 && param[0] is CreatureModel)
			{
				CreatureModel creatureModel = param[0] as CreatureModel;
				if (creatureModel.currentSkill != null)
				{
					WorkerModel agent = creatureModel.currentSkill.agent;
					// Only workers already in the dictionary are touched, so work elsewhere never
					// creates a negative entry.
					if (creatureModel != model && workStack.ContainsKey(agent))
					{
						Dictionary<WorkerModel, int> dictionary = workStack;
						Dictionary<WorkerModel, int> dictionary2 = dictionary;
						WorkerModel key = agent;
						WorkerModel key2 = key;
						dictionary[key] = dictionary2[key2] - 20;
						if (workStack[agent] <= 0)
						{
							workStack.Remove(agent);
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
		}
	}

	public override void OnReleaseWork(UseSkill skill)
	{
		base.OnReleaseWork(skill);
		// While casting or transforming, releases do not change the stack or the work history.
		if (_phase != YoungPricePhase.DEFAULT)
		{
			return;
		}
		long id = skill.skillTypeInfo.id;
		WorkerModel agent = skill.agent;
		if (workStack.ContainsKey(agent))
		{
			Dictionary<WorkerModel, int> dictionary = workStack;
			Dictionary<WorkerModel, int> dictionary2 = dictionary;
			WorkerModel key = agent;
			WorkerModel key2 = key;
			dictionary[key] = dictionary2[key2] + 20;
		}
		else
		{
			workStack.Add(agent, 20);
		}
		// Five releases with no work elsewhere give 20, 40, 60, 80, then 100, which starts casting
		// and attracts that worker. The stack is not cleared here.
		if (workStack[agent] >= 100)
		{
			Cast1st();
			Attract(agent);
			oldOldWorkId = oldWorkId;
			oldWorkId = id;
		}
		else if (oldOldWorkId != 2 && oldWorkId != 2 && id != 2)
		{
			// Reached when the previous two ids and this one are all different from 2. The history
			// is cleared to 2 so that the next run needs three fresh works.
			gonnaSub = true;
			oldOldWorkId = 2L;
			oldWorkId = 2L;
		}
		else
		{
			oldOldWorkId = oldWorkId;
			oldWorkId = id;
		}
	}

	public override void OnWorkCoolTimeEnd(CreatureFeelingState oldState)
	{
		base.OnWorkCoolTimeEnd(oldState);
		// A BAD result and a pending gonnaSub can each take one off the counter, so one cooldown
		// can lower it by 2. SubQliphothCounter never lowers it below 0.
		if (_phase == YoungPricePhase.DEFAULT)
		{
			if (oldState == CreatureFeelingState.BAD)
			{
				SubQliphothCounter();
			}
			if (gonnaSub)
			{
				gonnaSub = false;
				if (model.qliphothCounter > 0)
				{
					SubQliphothCounter();
				}
			}
		}
	}

	private void SubQliphothCounter()
	{
		if (model.qliphothCounter > 0)
		{
			model.SubQliphothCounter();
		}
	}

	public override void OnFixedUpdate(CreatureModel creature)
	{
		base.OnFixedUpdate(creature);
		RefreshFilter();
		// When the 8.5 s delay timer reports done, the transformation starts; the narration uses
		// the name of the arrived worker.
		if (transformDelayTimer.RunTimer())
		{
			TransformStart();
			model.ShowNarrationText("special_ability_2", GetFriendName());
			ChangeState(isCasting: true);
		}
		else if (transformDelayTimer.elapsed >= 1.5f)
		{
			// Switches to the second casting phase once the delay timer's elapsed time reaches 1.5
			// s; it is re-set on later frames while that holds.
			Cast2nd();
		}
		if (transformTimer.RunTimer())
		{
			Reset();
		}
		else if (transformTimer.elapsed > 9.5f && !skillInit)
		{
			// The child is spawned once, 9.5 s into the 10.5 s transform, and skillInit guards
			// against repeats. Reset runs when the transform timer finishes.
			skillInit = true;
			MakeChildCreature(arrived);
		}
	}

	/// <summary>
	/// Works as a priority chain. A running delay timer ramps the overlay up; otherwise a running
	/// decrease timer fades it down, and otherwise a running increase timer fades it back up. The
	/// blink timer ticks every frame, and while it runs, each fade-down ends by starting another
	/// fade-up.
	/// </summary>
	private void RefreshFilter()
	{
		filterBlinkTimer.RunTimer();
		if (transformDelayTimer.started)
		{
			filterBlinkTimer.StopTimer();
			filterDecreaseTimer.StopTimer();
			subAlpha = 0f;
			if (filterAlpha >= 1f)
			{
				filterAlpha = 1f;
			}
			else
			{
				// Going from 0 at 1/7.5 per second, the filter is fully opaque after 7.5 s, inside
				// the 8.5 s delay.
				filterAlpha += Time.deltaTime / 7.5f;
			}
			sporeFilter.renderColor = new Color(1f, 1f, 1f, filterAlpha + subAlpha);
			return;
		}
		// Each decrease clamps subAlpha at -0.8, but only on the frame after it crosses, so it can
		// overshoot by one frame's step.
		if (filterDecreaseTimer.started)
		{
			if (arrived == null)
			{
				// With no arrived worker, 0.75 per second reaches -0.8 in about 1.07 s. The text
				// uses 1 + 1.25 × subAlpha, so at -0.8 it is fully transparent.
				if (subAlpha < -0.8)
				{
					subAlpha = -0.8f;
				}
				else
				{
					subAlpha -= Time.deltaTime * 0.75f;
				}
				sporeFilter.renderColor = new Color(1f, 1f, 1f, 1f + subAlpha);
				filterText.color = new Color(1f, 1f, 1f, 1f + subAlpha * 1.25f);
				// When a fade-down ends, the blink continues with a fade-up if the blink timer is
				// still running; otherwise the overlay and text are hidden.
				if (filterDecreaseTimer.RunTimer())
				{
					if (filterBlinkTimer.started)
					{
						filterIncreaseTimer.StartTimer(1.2f);
					}
					else
					{
						filterAlpha = 0f;
						subAlpha = 0f;
						sporeFilter.renderColor = new Color(1f, 1f, 1f, 0f);
						filterText.color = new Color(1f, 1f, 1f, 0f);
					}
				}
			}
			else
			{
				if (subAlpha < -0.8)
				{
					subAlpha = -0.8f;
				}
				else
				{
					subAlpha -= Time.deltaTime * 0.8f;
				}
				sporeFilter.renderColor = new Color(1f, 1f, 1f, filterAlpha + subAlpha);
				if (filterDecreaseTimer.RunTimer())
				{
					if (filterBlinkTimer.started)
					{
						filterIncreaseTimer.StartTimer(2.8f);
					}
					else
					{
						filterAlpha = 0f;
						subAlpha = 0f;
						sporeFilter.renderColor = new Color(1f, 1f, 1f, 0f);
					}
				}
			}
			return;
		}
		// With no timer running, the overlay keeps its last colour.
		if (!filterIncreaseTimer.started)
		{
			return;
		}
		if (arrived == null)
		{
			// Rising at 0.7 per second from -0.8 reaches -0.3 in about 0.71 s. That leaves the
			// filter at 0.7 and the text at 1 - 0.375 = 0.625.
			if (subAlpha > -0.3)
			{
				subAlpha = -0.3f;
			}
			else
			{
				subAlpha += Time.deltaTime * 0.7f;
			}
			sporeFilter.renderColor = new Color(1f, 1f, 1f, 1f + subAlpha);
			filterText.color = new Color(1f, 1f, 1f, 1f + subAlpha * 1.25f);
			if (filterIncreaseTimer.RunTimer())
			{
				filterDecreaseTimer.StartTimer(1f);
			}
		}
		else
		{
			// After arrival, subAlpha climbs back to 0 at 0.35 per second, so from -0.8 it takes
			// about 2.29 s of the 2.8 s increase.
			if (subAlpha > 0f)
			{
				subAlpha = 0f;
			}
			else
			{
				subAlpha += Time.deltaTime * 0.35f;
			}
			sporeFilter.renderColor = new Color(1f, 1f, 1f, filterAlpha + subAlpha);
			if (filterIncreaseTimer.RunTimer())
			{
				filterDecreaseTimer.StartTimer(2.4f);
			}
		}
	}

	private void TransformStart()
	{
		// With no arrived worker, nothing starts, so the transform timer never runs.
		if (!(arrived == null))
		{
			MakeSound("Change");
			arrived.GetWorkerUnit().animChanger.ChangeAnimatorWithUniqueFace(WorkerSpine.AnimatorName.YoungPrinceAgentDead, false);
			filterBlinkTimer.StartTimer(10f);
			filterDecreaseTimer.StartTimer(2.4f);
			transformTimer.StartTimer(10.5f);
		}
	}

	public void Attract(WorkerModel worker)
	{
		// Workers with the DEATH_ANGEL_BETRAYER buff, and workers already attracted, are skipped,
		// so one worker is never attracted twice.
		if (!worker.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER) && !attracted.Contains(worker))
		{
			MakeSound("Active2");
			arrived = null;
			// Attraction clears any earlier arrival, interrupts ongoing work on this creature, and
			// restarts the 10 s blink with a fade-down.
			if (model.currentSkill != null)
			{
				model.currentSkill.CancelWork();
			}
			attracted.Add(worker);
			filterBlinkTimer.StartTimer(10f);
			filterDecreaseTimer.StartTimer(2.4f);
			worker.StopAction();
			worker.LoseControl();
			worker.SetUncontrollableAction(new Uncontrollable_YoungPrince(worker, this));
		}
	}

	/// <summary>
	/// Returns the creature to DEFAULT, plays the Default sound and resets the Qliphoth counter.
	/// </summary>
	private void Reset()
	{
		attracted = new List<WorkerModel>();
		skillInit = false;
		gonnaSub = false;
		SetDefault();
		filterAlpha = 0f;
		subAlpha = 0f;
		MakeSound("Default");
		// sporeFilter and filterText are only assigned in RoomSpriteInit. Exceptions here are
		// swallowed so that Reset can still complete without them.
		try
		{
			sporeFilter.renderColor = new Color(1f, 1f, 1f, 0f);
			filterText.color = new Color(1f, 1f, 1f, 0f);
		}
		catch (Exception)
		{
		}
		model.ResetQliphothCounter();
	}

	private void Attract()
	{
		// Holds every eligible agent and officer; list2 receives up to four of them, drawn at
		// random without repeats.
		List<WorkerModel> list = new List<WorkerModel>();
		List<WorkerModel> list2 = new List<WorkerModel>();
		Cast1st();
		foreach (AgentModel agent in AgentManager.instance.GetAgentList())
		{
			if (CheckAttractCondition(agent))
			{
				list.Add(agent);
			}
		}
		foreach (OfficerModel officer in OfficerManager.instance.GetOfficerList())
		{
			if (CheckAttractCondition(officer))
			{
				list.Add(officer);
			}
		}
		// With no candidate at all, list2 stays empty and Reset undoes the Cast1st set just above.
		if (list.Count > 0)
		{
			do
			{
				WorkerModel workerModel = list[UnityEngine.Random.Range(0, list.Count)];
				list.Remove(workerModel);
				if (!list2.Contains(workerModel))
				{
					list2.Add(workerModel);
				}
				if (list2.Count >= 4)
				{
					break;
				}
			}
			while (list.Count > 0);
		}
		if (list2.Count <= 0)
		{
			Reset();
			return;
		}
		if (model.IsWorkingState())
		{
			model.currentSkill.CancelWork();
		}
		foreach (WorkerModel item in list2)
		{
			Attract(item);
		}
	}

	public void CancelAttract()
	{
		// Iterates a copy, because CancelAttract(worker) removes entries and may call Reset, which
		// replaces attracted.
		List<WorkerModel> list = new List<WorkerModel>(attracted);
		foreach (WorkerModel item in list)
		{
			CancelAttract(item);
		}
		Reset();
	}

	public void CancelAttract(WorkerModel worker)
	{
		// Workers not in attracted are ignored. Releasing the last one returns the creature to its
		// default state.
		if (attracted.Contains(worker))
		{
			worker.ClearUnconCommand();
			worker.StopAction();
			worker.GetControl();
			AgentModel agentModel = worker as AgentModel;
			if (agentModel != null)
			{
				agentModel.GetUnit().OnUnselect();
			}
			attracted.Remove(worker);
			// Each release gives the worker control back and deselects agents.
			if (attracted.Count <= 0)
			{
				Reset();
			}
		}
	}

	private bool CheckAttractCondition(WorkerModel worker)
	{
		if (worker.IsDead())
		{
			return false;
		}
		if (worker.IsPanic())
		{
			return false;
		}
		if (worker.unconAction != null)
		{
			return false;
		}
		if (worker.CannotControll())
		{
			return false;
		}
		if (worker is AgentModel && (worker as AgentModel).currentSkill != null)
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

	public void OnArrive(WorkerModel arrived)
	{
		List<WorkerModel> list = new List<WorkerModel>(attracted);
		MakeSound("Active1");
		// Only the first arrival is kept; later calls still run the cleanup below for whoever
		// remains attracted.
		if (this.arrived == null)
		{
			this.arrived = arrived;
		}
		// Every other attracted worker is released, then driven into panic by setting mental to 0,
		// except those holding the betrayer buff.
		list.Remove(this.arrived);
		foreach (WorkerModel item in list)
		{
			CancelAttract(item);
			if (!item.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER))
			{
				item.mental = 0f;
				item.Panic();
			}
		}
		// Control is given back and then taken again for the kept worker before the 8.5 s delay
		// starts.
		this.arrived.GetControl();
		this.arrived.LoseControl();
		transformDelayTimer.StartTimer(8.5f);
		this.arrived.GetWorkerUnit().animChanger.ChangeAnimatorWithUniqueFace(WorkerSpine.AnimatorName.TheresiaUse, false);
		// Clearing the list keeps a later CancelAttract from touching the kept worker.
		attracted = new List<WorkerModel>();
	}

	public string GetFriendName()
	{
		string result = string.Empty;
		if (arrived != null)
		{
			result = arrived.name;
		}
		return result;
	}

	private void SetDefault()
	{
		_phase = YoungPricePhase.DEFAULT;
		SetPhase(casting: false, 0);
		ChangeState(isCasting: false);
	}

	private void Cast1st()
	{
		_phase = YoungPricePhase.CASTING_1ST;
		SetPhase(casting: true, 1);
	}

	private void Cast2nd()
	{
		_phase = YoungPricePhase.CASTING_2ND;
		SetPhase(casting: true, 1);
	}

	private void SetPhase(bool casting, int phase)
	{
		animScript.SetPhase(casting, phase);
	}

	private bool IsTransformed()
	{
		return animScript.IsTransformed();
	}

	private void ChangeState(bool isCasting)
	{
		animScript.ChangeState(isCasting);
	}

	public override ChildCreatureModel MakeChildCreature(UnitModel origin)
	{
		if (origin is WorkerModel)
		{
			WorkerModel workerModel = origin as WorkerModel;
			// The child is placed on the worker's node and set escaping; the worker's object is
			// hidden. A living worker then has invincible cleared and dies.
			long num = model.AddChildCreatureModel();
			ChildCreatureModel childCreatureModel = model.GetChildCreatureModel(num);
			childCreatureModel.GetMovableNode().Assign(workerModel.GetMovableNode());
			childCreatureModel.Unit.init = true;
			childCreatureModel.Escape();
			workerModel.GetWorkerUnit().gameObject.SetActive(false);
			if (!workerModel.IsDead())
			{
				workerModel.invincible = false;
				workerModel.Die();
			}
			return childCreatureModel;
		}
		return null;
	}

	public string GetSoundSrc(string key)
	{
		string value = string.Empty;
		if (model.metaInfo.soundTable.TryGetValue(key, out value))
		{
			return value;
		}
		return string.Empty;
	}

	public override SoundEffectPlayer MakeSound(string src)
	{
		// Keys missing from the creature's sound table play nothing and return null.
		string soundSrc = GetSoundSrc(src);
		if (soundSrc == string.Empty)
		{
			return null;
		}
		switch (src)
		{
		default:
			return null;
		case "Default":
			RemoveSound();
			// Default follows the unit's transform; the Active sounds play at its current
			// position. A slot is refilled only when it is null.
			if (soundList[0] == null)
			{
				soundList[0] = SoundEffectPlayer.Play(soundSrc, model.Unit.transform, 0.3f);
			}
			return soundList[0];
		case "Active1":
			RemoveSound();
			if (soundList[1] == null)
			{
				soundList[1] = SoundEffectPlayer.PlayOnce(soundSrc, model.Unit.transform.position, 0.6f);
			}
			return soundList[1];
		case "Active2":
			RemoveSound();
			if (soundList[2] == null)
			{
				soundList[2] = SoundEffectPlayer.PlayOnce(soundSrc, model.Unit.transform.position, 0.6f);
			}
			return soundList[2];
		// Change is not stored, so RemoveSound never stops it.
		case "Change":
			return SoundEffectPlayer.PlayOnce(soundSrc, model.Unit.transform.position, 0.6f);
		}
	}

	/// <summary>
	/// Only slots whose sound is still playing are stopped and cleared. Finished slots keep their
	/// player, so MakeSound returns that player instead of a new one.
	/// </summary>
	private void RemoveSound()
	{
		if (soundList[0] != null && soundList[0].src.isPlaying)
		{
			soundList[0].Stop();
			soundList[0] = null;
		}
		if (soundList[1] != null && soundList[1].src.isPlaying)
		{
			soundList[1].Stop();
			soundList[1] = null;
		}
		if (soundList[2] != null && soundList[2].src.isPlaying)
		{
			soundList[2].Stop();
			soundList[2] = null;
		}
	}

	public YoungPricePhase GetPhase()
	{
		return _phase;
	}
}
