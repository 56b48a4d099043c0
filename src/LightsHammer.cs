/*
 * Runs a containment unit whose special hammer skill is gated by a filter state that is recomputed
 * on every fixed update. UpdateState combines a condition score with the current emergency level
 * to pick LOCKED, UNUSABLE or USABLE. The score comes from the risk levels of escaped creatures
 * plus dead and panicking agents. UpdateFilterImage mirrors the state into three room filters, the
 * animation and a looping sound. Using the hammer skill cancels the work, and EquipHammer turns
 * the agent and spawned officers into warriors held in warriorList. Once every warrior is dead,
 * ReturnHammer empties the list and adds energy, and work and observe windows stay closed while
 * warriors exist or the filter is locked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LightsHammer : CreatureBase
{
	public override void OnInit()
	{
	}

	public override void OnViewInit(CreatureUnit unit)
	{
		base.OnViewInit(unit);
		this.unit = unit;
		// The explicit cast assumes the unit's animTarget is a LightsHammerAnim; any other type
		// throws here.
		this.anim = (LightsHammerAnim)unit.animTarget;
		// Cleared so that the next refresh into USABLE starts a new fire loop.
		this.enableFireSoundPlayer = null;
	}

	public override void OnStageStart()
	{
		base.OnStageStart();
		// Resetting to zero means every agent already dead at stage start counts toward the
		// condition score until EquipHammer records them.
		this.deadAgentOmitCount = 0;
		this.filterState = LightsHammer.HammerFilterState.LOCKED;
		// UpdateFilterImage reads anim and the three filters, so OnViewInit and RoomSpriteInit
		// must already have run.
		this.UpdateFilterImage();
	}

	public override void OnStageRelease()
	{
		base.OnStageRelease();
		// Surviving warriors are killed and the list emptied, so no warrior carries over into the
		// next stage.
		foreach (WorkerModel worker in this.warriorList)
		{
			if (!worker.IsDead())
			{
				worker.Die();
			}
		}
		this.warriorList.Clear();
	}

	public override void OnFixedUpdate(CreatureModel creature)
	{
		// Once the hammer is out, it comes back only when every recruited agent and officer is
		// dead; an empty list skips the check.
		if (this.warriorList.Count > 0)
		{
			int aliveCount = 0;
			foreach (WorkerModel workerModel in this.warriorList)
			{
				if (!workerModel.IsDead())
				{
					aliveCount++;
				}
			}
			if (aliveCount == 0)
			{
				this.ReturnHammer();
			}
		}
		// UpdateState runs every tick even while warriors exist, but the filters still show the
		// unable view because UpdateFilterImage checks warriorList first.
		this.UpdateState();
	}

	public override void OnReleaseWork(UseSkill skill)
	{
	}

	public override void OnEnterRoom(UseSkill skill)
	{
		base.OnEnterRoom(skill);
		// Only the hammer skill is intercepted: its normal work is cancelled and the agent is
		// equipped instead, while other skills proceed untouched.
		if (skill.skillTypeInfo == this.GetHammerSkill())
		{
			skill.CancelWork();
			this.EquipHammer(skill.agent);
		}
	}

	private void UpdateState()
	{
		int conditionScore = this.GetConditionScore();
		LightsHammer.HammerFilterState hammerFilterState = this.filterState;
		// Below 10, the emergency level decides: LEVEL0 or LEVEL1 locks, LEVEL3 makes the hammer
		// usable, and any other level leaves it unusable. A score of 10 or more is usable at any
		// level; for example, an escaped WAW (7) and HE (4) give 11, which is usable even at
		// LEVEL0.
		if (this.GetConditionScore() < 10)
		{
			if (PlayerModel.emergencyController.currentLevel == EmergencyLevel.LEVEL0 || PlayerModel.emergencyController.currentLevel == EmergencyLevel.LEVEL1)
			{
				this.filterState = LightsHammer.HammerFilterState.LOCKED;
			}
			else if (PlayerModel.emergencyController.currentLevel == EmergencyLevel.LEVEL3)
			{
				// A filterOut sound marks leaving LOCKED, and a usable sound plays only on
				// entering USABLE, so staying usable is silent.
				if (this.filterState == LightsHammer.HammerFilterState.LOCKED)
				{
					this.unit.PlaySound(this.filterOutSound[UnityEngine.Random.Range(0, this.filterOutSound.Length)], AudioRolloffMode.Linear);
				}
				if (this.filterState != LightsHammer.HammerFilterState.USABLE)
				{
					this.unit.PlaySound(this.usableSound[UnityEngine.Random.Range(0, this.usableSound.Length)], AudioRolloffMode.Linear);
				}
				this.filterState = LightsHammer.HammerFilterState.USABLE;
			}
			else
			{
				if (this.filterState == LightsHammer.HammerFilterState.LOCKED)
				{
					this.unit.PlaySound(this.filterOutSound[UnityEngine.Random.Range(0, this.filterOutSound.Length)], AudioRolloffMode.Linear);
				}
				this.filterState = LightsHammer.HammerFilterState.UNUSABLE;
			}
		}
		else
		{
			if (this.filterState == LightsHammer.HammerFilterState.LOCKED)
			{
				this.unit.PlaySound(this.filterOutSound[UnityEngine.Random.Range(0, this.filterOutSound.Length)], AudioRolloffMode.Linear);
			}
			if (this.filterState != LightsHammer.HammerFilterState.USABLE)
			{
				this.unit.PlaySound(this.usableSound[UnityEngine.Random.Range(0, this.usableSound.Length)], AudioRolloffMode.Linear);
			}
			this.filterState = LightsHammer.HammerFilterState.USABLE;
		}
		// Filters are refreshed only when the state actually changes, so the fire loop and sounds
		// are not restarted every tick.
		if (hammerFilterState != this.filterState)
		{
			this.UpdateFilterImage();
		}
	}

	private void UpdateFilterImage()
	{
		// While warriors exist, this branch wins over filterState: it shows the unable filter and
		// no fire effect, whatever the score says.
		if (this.warriorList.Count > 0)
		{
			this.enableFilter.Activated = false;
			this.unableFilter.Activated = true;
			this.lockFilter.Activated = false;
			this.anim.effect.SetActive(false);
			if (this.enableFireSoundPlayer != null)
			{
				this.enableFireSoundPlayer.Stop();
				this.enableFireSoundPlayer = null;
			}
		}
		else if (this.filterState == LightsHammer.HammerFilterState.LOCKED)
		{
			this.anim.SetState(0);
			this.enableFilter.Activated = false;
			this.unableFilter.Activated = true;
			this.lockFilter.Activated = true;
			this.anim.effect.SetActive(false);
			if (this.enableFireSoundPlayer != null)
			{
				this.enableFireSoundPlayer.Stop();
				this.enableFireSoundPlayer = null;
			}
		}
		else if (this.filterState == LightsHammer.HammerFilterState.UNUSABLE)
		{
			this.anim.SetState(0);
			this.enableFilter.Activated = false;
			this.unableFilter.Activated = true;
			this.lockFilter.Activated = false;
			this.anim.effect.SetActive(false);
			if (this.enableFireSoundPlayer != null)
			{
				this.enableFireSoundPlayer.Stop();
				this.enableFireSoundPlayer = null;
			}
		}
		else if (this.filterState == LightsHammer.HammerFilterState.USABLE)
		{
			// Only USABLE shows the enable filter and the effect; the unable filter is active in
			// every branch.
			this.anim.SetState(1);
			this.enableFilter.Activated = true;
			this.unableFilter.Activated = true;
			this.lockFilter.Activated = false;
			this.anim.effect.SetActive(true);
			// The null check keeps a single loop player; the other branches stop it and null the
			// field, so the next USABLE entry starts a new one.
			if (this.enableFireSoundPlayer == null)
			{
				this.enableFireSoundPlayer = this.unit.PlaySoundLoop("enableFire");
			}
		}
	}

	private void ReturnHammer()
	{
		// Clearing first makes the following UpdateFilterImage fall through to the filterState
		// branches instead of the warriors branch.
		this.warriorList.Clear();
		this.allDeathTimer.StopTimer();
		// Hands 20 to EnergyModel.ManualAdd for this creature's model.
		EnergyModel.instance.ManualAdd(this.model, 20f);
		this.UpdateFilterImage();
	}

	private void EquipHammer(AgentModel worker)
	{
		// Agents already dead now are counted, so GetConditionScore skips that many dead agents
		// and only later deaths raise the score. For example, 3 dead now and 5 later adds 2 × 2 =
		// 4.
		this.deadAgentOmitCount = 0;
		foreach (AgentModel agentModel in AgentManager.instance.GetAgentList())
		{
			if (agentModel.IsDead())
			{
				this.deadAgentOmitCount++;
			}
		}
		bool userRecruited = false;
		foreach (CreatureModel creatureModel in this.GetEscapedCreatureList())
		{
			foreach (UnitModel unitModel in creatureModel.script.GetRealTargets())
			{
				// The cap is checked before each target, and one target can add two warriors, so
				// the list can end at 13. The break leaves only the inner loop, so later creatures
				// stop at their first target.
				if (this.warriorList.Count >= 12)
				{
					break;
				}
				// The first real target takes the agent itself plus one officer, and every later
				// target gets two officers. Targets t1, t2 and t3 therefore yield 2 + 2 + 2 = 6
				// warriors.
				if (!userRecruited)
				{
					worker.animationMessageRecevied = this;
					worker.LoseControl();
					worker.SetUncontrollableAction(new Uncontrollable_LightsHammer(worker, this, unitModel));
					// The agent walks to the creature's custom node; the grab effect appears half
					// a unit left of it and is destroyed after 10 seconds.
					worker.MoveToNode(this.model.GetCustomNode(), false);
					GameObject gameObject = Prefab.LoadPrefab(this.grabEffect);
					gameObject.transform.position = this.model.GetCustomNode().GetPosition() + new Vector3(-0.5f, 0f, 0f);
					ParticleDestroy particleDestroy = gameObject.AddComponent<ParticleDestroy>();
					particleDestroy.DelayedDestroy(10f);
					this.warriorList.Add(worker);
					this.CreatreWarrior(worker, unitModel, 1);
				}
				else
				{
					this.CreatreWarrior(worker, unitModel, 2);
				}
				userRecruited = true;
			}
		}
		// If no escaped creature has a real target, nothing is recruited and this refresh only
		// reflects filterState.
		this.UpdateFilterImage();
	}

	/// <summary>
	/// Creates count officers in the agent's sefira, named after the agent, placed on a random
	/// roaming node and set to fight target.
	/// </summary>
	private void CreatreWarrior(AgentModel baseWorker, UnitModel target, int count)
	{
		for (int i = 0; i < count; i++)
		{
			OfficerModel officerModel = OfficerManager.instance.CreateOfficerModel(baseWorker.currentSefira);
			officerModel.name = baseWorker.name;
			officerModel.GetMovableNode().SetCurrentNode(MapGraph.instance.GetRoamingNodeByRandom());
			officerModel.LoseControl();
			officerModel.SetUncontrollableAction(new Uncontrollable_LightsHammer(officerModel, this, target));
			// Officers join warriorList, so their deaths also count toward the all-dead return in
			// OnFixedUpdate.
			this.warriorList.Add(officerModel);
		}
	}

	public override bool OnOpenWorkWindow()
	{
		// Active warriors are checked before the lock, and both cases refuse with the same
		// CANNOT_HAMMER sound; UNUSABLE and USABLE both open the window.
		if (this.warriorList.Count > 0)
		{
			EffectSound.PlaySound(EffectSoundType.CANNOT_HAMMER);
			return false;
		}
		if (this.filterState != LightsHammer.HammerFilterState.LOCKED)
		{
			return true;
		}
		EffectSound.PlaySound(EffectSoundType.CANNOT_HAMMER);
		return false;
	}

	public override bool OnOpenObserveWindow()
	{
		// Same gate as OnOpenWorkWindow.
		if (this.warriorList.Count > 0)
		{
			EffectSound.PlaySound(EffectSoundType.CANNOT_HAMMER);
			return false;
		}
		if (this.filterState != LightsHammer.HammerFilterState.LOCKED)
		{
			return true;
		}
		EffectSound.PlaySound(EffectSoundType.CANNOT_HAMMER);
		return false;
	}

	public override bool OnOverlayIsolateWork()
	{
		// Same gate without the refusal sound; only the locked case plays the overlay clip on the
		// unit.
		if (this.warriorList.Count > 0)
		{
			return false;
		}
		if (this.filterState == LightsHammer.HammerFilterState.LOCKED)
		{
			this.unit.PlaySound("overlay");
			return false;
		}
		return true;
	}

	public SkillTypeInfo GetHammerSkill()
	{
		return SkillTypeList.instance.GetData(40006L);
	}

	public override SkillTypeInfo GetSpecialSkill()
	{
		// Null means no special skill is offered, so the hammer can be chosen only while USABLE.
		if (this.filterState == LightsHammer.HammerFilterState.USABLE)
		{
			return this.GetHammerSkill();
		}
		return null;
	}

	private List<CreatureModel> GetEscapedCreatureList()
	{
		List<CreatureModel> list = new List<CreatureModel>();
		foreach (CreatureModel creatureModel in CreatureManager.instance.GetCreatureList())
		{
			// Suppressed and returning creatures are left out here, whereas GetConditionScore
			// counts every creature for which IsEscaped is true.
			if (creatureModel.IsEscaped() && creatureModel.state != CreatureState.SUPPRESSED && creatureModel.state != CreatureState.SUPPRESSED_RETURN)
			{
				list.Add(creatureModel);
			}
		}
		return list;
	}

	private int GetConditionScore()
	{
		int score = 0;
		int escapedCount = 0;
		foreach (CreatureModel creatureModel in CreatureManager.instance.GetCreatureList())
		{
			if (creatureModel.IsEscaped())
			{
				string riskLevel;
				riskLevel = creatureModel.metaInfo.riskLevel;
				// A risk level outside these four cases adds nothing but still counts toward
				// escapedCount.
				switch (CreatureTypeInfo.GetRiskLevelStringToEnum(riskLevel))
				{
				case RiskLevel.TETH:
					score += 2;
					break;
				case RiskLevel.HE:
					score += 4;
					break;
				case RiskLevel.WAW:
					score += 7;
					break;
				case RiskLevel.ALEPH:
					score += 10;
					break;
				}
				escapedCount++;
			}
		}
		// With nothing escaped the score is 0, so dead and panicking agents alone never raise it.
		if (escapedCount == 0)
		{
			return 0;
		}
		int deadToSkip = this.deadAgentOmitCount;
		foreach (AgentModel agentModel in AgentManager.instance.GetAgentList())
		{
			if (agentModel.IsDead())
			{
				// The post-decrement skips exactly deadAgentOmitCount dead agents. With an omit
				// count of 1 and two dead agents, the first compares 1 and is skipped, and the
				// second compares 0 and adds 2.
				if (deadToSkip-- <= 0)
				{
					score += 2;
				}
			}
			else if (agentModel.IsPanic())
			{
				score++;
			}
		}
		return score;
	}

	public void GrabHammer()
	{
		// State 2 is set only here; UpdateFilterImage uses 0 for LOCKED or UNUSABLE and 1 for
		// USABLE.
		this.anim.SetState(2);
	}

	public override void RoomSpriteInit()
	{
		// The room's existing StateFilter becomes the enable filter, and the other two are copies
		// made by AddFilter. Each filter's sprite is loaded from a folder named by the creature's
		// metadataId.
		Sprite enabledSprite = Resources.Load<Sprite>("Sprites/CreatureSprite/Isolate/_Special/" + this.model.metadataId + "/LightHammer_Filter_HammerEnable");
		base.Unit.room.StateFilter.renderSprite = enabledSprite;
		base.Unit.room.StateFilter.specialAnimKey = "Play";
		base.Unit.room.StateFilter.hasSpecialAnimKey = true;
		this.enableFilter = base.Unit.room.StateFilter;
		Sprite unableSprite = Resources.Load<Sprite>("Sprites/CreatureSprite/Isolate/_Special/" + this.model.metadataId + "/LightHammer_Filter_HammerUnable");
		this.unableFilter = this.unit.room.AddFilter(this.unit.room.StateFilter);
		this.unableFilter.renderSprite = unableSprite;
		this.unableFilter.specialAnimKey = "Display";
		this.unableFilter.hasSpecialAnimKey = true;
		// The parents of the unable and lock filters are offset by +1 and -1 on z from the
		// filter's local position, separating their depth.
		this.unableFilter.transform.parent.localPosition = this.unableFilter.transform.localPosition + new Vector3(0f, 0f, 1f);
		Sprite lockedSprite = Resources.Load<Sprite>("Sprites/CreatureSprite/Isolate/_Special/" + this.model.metadataId + "/LightHammer_Filter_Locked");
		this.lockFilter = this.unit.room.AddFilter(this.unit.room.StateFilter);
		this.lockFilter.renderSprite = lockedSprite;
		this.lockFilter.specialAnimKey = "Display";
		this.lockFilter.hasSpecialAnimKey = true;
		this.lockFilter.transform.parent.localPosition = this.lockFilter.transform.localPosition + new Vector3(0f, 0f, -1f);
	}

	private CreatureUnit unit;

	/// <summary>
	/// Holds the equipped agent and every spawned officer; a non-empty list means the hammer is
	/// out.
	/// </summary>
	private List<WorkerModel> warriorList = new List<WorkerModel>();

	private LightsHammerAnim anim;

	private float allDeathTime = 10f;

	private Timer allDeathTimer = new Timer();

	private LightsHammer.HammerFilterState filterState;

	private const string overlaySound = "overlay";

	private const string enableFireSound = "enableFire";

	private SoundEffectPlayer enableFireSoundPlayer;

	private string[] filterOutSound = new string[]
	{
		"filterOut1",
		"filterOut2"
	};

	private string[] usableSound = new string[]
	{
		"usable1",
		"usable2"
	};

	public string agentDefEffect = "Effect/Creature/Hammer/HammerAgentDefEffect";

	public string collapseEffect = "Effect/Creature/Hammer/HammerCollapseEffect";

	private string effect = "Effect/Creature/Hammer/HammerEffect";

	private string grabEffect = "Effect/Creature/Hammer/HammerGrabEffect";

	public string hitEffect = "Effect/Creature/Hammer/HammerHitEffect";

	public string teleportEffect = "Effect/Creature/Hammer/HammerTeleportEffect";

	private IsolateFilter enableFilter;

	private IsolateFilter unableFilter;

	private IsolateFilter lockFilter;

	/// <summary>
	/// Number of agents already dead when the hammer was last equipped; GetConditionScore skips
	/// that many.
	/// </summary>
	private int deadAgentOmitCount;

	/// <summary>
	/// LOCKED is the enum's default value, so a new instance starts locked even before OnStageStart
	/// sets it.
	/// </summary>
	private enum HammerFilterState
	{
		LOCKED,
		UNUSABLE,
		USABLE
	}
}
