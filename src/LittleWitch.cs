/*
 * Drives a creature that can mark the agent who worked with it. OnEnterRoom starts the work
 * animation and sound. OnReleaseWork either plays the skill animation and stores the agent as
 * _currentEffectTarget, or returns to idle. MakeHeartEffect flies a heart projectile to that
 * agent; on arrival the agent joins _currentAgents and receives a LittleWitchBuf, and the work
 * sound begins a three-second fade in OnFixedUpdate. MakeCreature later kills a marked agent,
 * hides its unit and spawns a child creature in its place, while stage start and release strip the
 * heart buff from every listed agent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LittleWitch : CreatureBase
{
	public LittleWitchAnim AnimScript
	{
		get
		{
			return this._animScript;
		}
	}

	public override void OnStageStart()
	{
		base.OnStageStart();
		// Buffs left from an earlier stage are removed before the list is cleared, so no agent
		// keeps a heart into the new stage.
		foreach (AgentModel agentModel in this._currentAgents)
		{
			agentModel.RemoveUnitBuf(agentModel.GetUnitBufByType(UnitBufType.LITTLEWITCH_HEART));
		}
		this._currentAgents.Clear();
		this._workSound = null;
	}

	public override void OnStageRelease()
	{
		base.OnStageRelease();
		foreach (AgentModel agentModel in this._currentAgents)
		{
			agentModel.RemoveUnitBuf(agentModel.GetUnitBufByType(UnitBufType.LITTLEWITCH_HEART));
		}
		this._currentAgents.Clear();
		// On release, the work sound object is destroyed outright rather than faded.
		if (this._workSound != null)
		{
			UnityEngine.Object.Destroy(this._workSound.gameObject);
			this._workSound = null;
		}
	}

	public override void OnViewInit(CreatureUnit unit)
	{
		base.OnViewInit(unit);
		this._animScript = (unit.animTarget as LittleWitchAnim);
		this.AnimScript.SetScript(this);
	}

	public override void OnEnterRoom(UseSkill skill)
	{
		base.OnEnterRoom(skill);
		this.AnimScript.State = LittleWitchAnim.AnimationState.WORK;
		this._workSound = this.MakeSound("Witch_Work");
	}

	public override void OnReleaseWork(UseSkill skill)
	{
		base.OnReleaseWork(skill);
		// The skill fires only for an agent who is not already marked, is alive and is neither
		// crazy nor panicking, and only while the creature's feeling state is NORM.
		if (this.IsActivatedSkill(skill))
		{
			this.AnimScript.State = LittleWitchAnim.AnimationState.SKILL;
			// Stored for MakeHeartEffect and OnHeartArrived; the buff itself is added only when
			// the heart projectile arrives.
			this._currentEffectTarget = skill.agent;
		}
		else
		{
			this.AnimScript.State = LittleWitchAnim.AnimationState.IDLE;
		}
	}

	public override void OnFixedUpdate(CreatureModel creature)
	{
		if (this._workSoundFadeOutTimer.started)
		{
			if (this._workSound != null && this._workSound.gameObject != null)
			{
				// Volume is 1 minus the timer's Rate, clamped to 0–1, so a Rate of 0.25 gives
				// 0.75.
				this._workSound.src.volume = Mathf.Clamp(1f - this._workSoundFadeOutTimer.Rate, 0f, 1f);
				if (this._workSoundFadeOutTimer.RunTimer())
				{
					UnityEngine.Object.Destroy(this._workSound.gameObject);
					this._workSound = null;
				}
			}
			else
			{
				// If the sound object is already gone, the timer is stopped so the fade does not
				// keep running.
				this._workSoundFadeOutTimer.StopTimer();
			}
		}
	}

	private void FadeOutWorkSound()
	{
		this._workSoundFadeOutTimer.StartTimer(3f);
	}

	private bool IsActivatedSkill(UseSkill skill)
	{
		return !this._currentAgents.Contains(skill.agent) && !skill.agent.IsDead() && !skill.agent.IsCrazy() && !skill.agent.IsPanic() && this.model.GetFeelingState() == CreatureFeelingState.NORM;
	}

	private void ActivatedSkill(AgentModel target)
	{
		this._currentAgents.Add(target);
		target.AddUnitBuf(new LittleWitchBuf(this));
		this.FadeOutWorkSound();
	}

	public void MakeHeartEffect()
	{
		// Without a stored target there is nothing to fly toward, so no projectile is made.
		if (this._currentEffectTarget == null)
		{
			return;
		}
		ProjectileModel projectileModel = new ProjectileModel(this.model, UnityEngine.Random.Range(7f, 12f));
		ProjectileUnit component = Prefab.LoadPrefab("Effect/Creature/LittleWitch/LittleWitch_Heart").GetComponent<ProjectileUnit>();
		projectileModel.SetUnit(component);
		component.Init(projectileModel);
		component.transform.position = base.Unit.transform.position;
		// The projectile follows the target's movable node and calls OnHeartArrived when its move
		// completes.
		projectileModel.SetMoveCompeleteCommand(new ProjectileModel.MoveCompeleteCommand(this.OnHeartArrived));
		projectileModel.MoveToMovable(this._currentEffectTarget.GetMovableNode());
	}

	public void OnHeartArrived(ProjectileModel proj)
	{
		// Uses whatever _currentEffectTarget holds at arrival time, not a target captured at
		// launch.
		this.ActivatedSkill(this._currentEffectTarget);
		proj.DestroyUnit();
	}

	private void CheckAgent()
	{
		if (this._currentAgents.Count == 0)
		{
			return;
		}
		List<AgentModel> list = new List<AgentModel>();
		foreach (AgentModel agentModel in this._currentAgents)
		{
			// Dead agents are collected first and removed afterwards, because a List cannot be
			// modified while it is being enumerated.
			if (this.CheckUnitAgent(agentModel))
			{
				list.Add(agentModel);
			}
		}
		foreach (AgentModel item in list)
		{
			this._currentAgents.Remove(item);
		}
	}

	private bool CheckUnitAgent(AgentModel agent)
	{
		return agent.IsDead();
	}

	public void MakeCreature(AgentModel target)
	{
		// The agent is killed and its unit hidden before the child is placed on its node, so only
		// the new creature is visible there.
		target.StopAction();
		target.LoseControl();
		target.Die();
		AgentUnit unit = target.GetUnit();
		unit.gameObject.SetActive(false);
		this.MakeChildCreature(target);
		ExplodeGutEffect explodeGutEffect = null;
		// Gut particles appear only if ExplodeGutManager supplies an effect: 5 to 8 particles,
		// with their ground at the agent's current view height.
		if (ExplodeGutManager.instance.MakeEffects(target.GetMovableNode().GetCurrentViewPosition(), ref explodeGutEffect))
		{
			explodeGutEffect.particleCount = UnityEngine.Random.Range(5, 9);
			explodeGutEffect.ground = target.GetMovableNode().GetCurrentViewPosition().y;
			float ytop = 0f;
			float ybottom = 0f;
			explodeGutEffect.SetEffectSize(1f);
			explodeGutEffect.Shoot(ExplodeGutEffect.Directional.CENTRAL, null);
			if (target.GetMovableNode().GetPassage() != null)
			{
				target.GetMovableNode().GetPassage().GetVerticalRange(ref ytop, ref ybottom);
				explodeGutEffect.SetCurrentPassage(target.GetMovableNode().GetPassage());
			}
		}
	}

	public override ChildCreatureModel MakeChildCreature(UnitModel origin)
	{
		// Only agents can become children; any other origin yields null and adds nothing.
		if (origin is AgentModel)
		{
			long id = this.model.AddChildCreatureModel();
			ChildCreatureModel childCreatureModel = this.model.GetChildCreatureModel(id);
			// The child takes over the origin's movable position and is stopped at once. SetOrigin
			// then records the agent, so the child's target scan skips it.
			childCreatureModel.GetMovableNode().Assign(origin.GetMovableNode());
			childCreatureModel.Unit.init = true;
			childCreatureModel.GetMovableNode().StopMoving();
			((LittleWitchMonster)childCreatureModel.script).SetOrigin(origin as AgentModel);
			return childCreatureModel;
		}
		return null;
	}

	public string GetSoundSrc(string key)
	{
		string result = string.Empty;
		// A missing key logs and yields an empty string, which MakeSound treats as no sound,
		// returning null.
		if (!this.model.metaInfo.soundTable.TryGetValue(key, out result))
		{
			Debug.Log("Failed To load Sound src : " + key);
			result = string.Empty;
		}
		return result;
	}

	public override SoundEffectPlayer MakeSound(string src)
	{
		string text = string.Empty;
		SoundEffectPlayer result = null;
		text = this.GetSoundSrc(src);
		if (!text.Equals(string.Empty))
		{
			result = SoundEffectPlayer.PlayOnce(text, this.movable.GetCurrentViewPosition());
		}
		return result;
	}

	public const string LogPrefix = "<color=#bd663f>[LittleWitch]</color> ";

	private LittleWitchAnim _animScript;

	private AgentModel _currentEffectTarget;

	/// <summary>
	/// Agents carrying the heart buff; IsActivatedSkill checks it so the same agent is not marked
	/// twice.
	/// </summary>
	private List<AgentModel> _currentAgents = new List<AgentModel>();

	public const string HeartEffectSrc = "Effect/Creature/LittleWitch/LittleWitch_Heart";

	private SoundEffectPlayer _workSound;

	private Timer _workSoundFadeOutTimer = new Timer();

	private const float _workSoundFadeOutTime = 3f;
}
