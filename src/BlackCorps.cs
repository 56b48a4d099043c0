/*
 * Escaped child creature that walks to the center node of an assigned sefira and explodes there.
 * The explosion damages every eligible unit in that sefira's passages and lowers the counters of
 * its contained creatures. SetPinkCorps must run first, because it supplies the sefira and the
 * destination. UniqueEscape does nothing until the animation calls OnAnimationInit. After that it
 * checks encounters, runs the attack cooldown, and moves. Animation callbacks flip the state
 * flags: _isAttacking halts movement, the cooldown timer blocks new retaliation, and _isArrived
 * makes the unit untargetable and undamageable. PinkCorps is notified when this unit is
 * suppressed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public class BlackCorps : CreatureBase
{
	/// <summary>
	/// Each attack end starts the cooldown with a random length drawn from this 2 to 4 range.
	/// </summary>
	private static MinMax _attackCooltime = new MinMax(2f, 4f);

	private Timer _damageSenseTimer = new Timer();

	private Timer _attackCooltimer = new Timer();

	private DamageInfo _explosionDamage = new DamageInfo(RwbpType.W, 30, 40);

	private DamageInfo _normalAttackDamage = new DamageInfo(RwbpType.B, 12, 15);

	private DamageInfo _powerAttackDamage = new DamageInfo(RwbpType.B, 25, 28);

	private const float _powerAttackProb = 0.2f;

	private bool _isInit;

	private bool _isAttacking;

	private bool _isArrived;

	private bool _isSuppressed;

	private Sefira sefira;

	private MapNode _destNode;

	private ChildCreatureModel Model
	{
		get
		{
			return this.model as ChildCreatureModel;
		}
	}

	private ChildCreatureUnit Unit
	{
		get
		{
			return this.model.Unit as ChildCreatureUnit;
		}
	}

	public PinkCorps PinkCorps { get; private set; }

	public BlackCorpsAnim AnimScript { get; private set; }

	private bool CanMove
	{
		get
		{
			return !this._isAttacking;
		}
	}

	public override void SetModel(CreatureModel model)
	{
		base.SetModel(model);
		// Every BlackCorps model is forced to ALEPH risk, whatever its metadata says.
		this.Model.RiskLevel = RiskLevel.ALEPH;
	}

	public override void OnViewInit(CreatureUnit unit)
	{
		this.AnimScript = (unit.animTarget as BlackCorpsAnim);
		this.AnimScript.SetScript(this);
	}

	public void SetPinkCorps(PinkCorps pink, SefiraEnum sefira)
	{
		this.PinkCorps = pink;
		this.sefira = SefiraManager.instance.GetSefira(sefira);
		// The destination is the center node of the sefira's own passage, checked against the
		// current node in UniqueEscape.
		this._destNode = this.sefira.sefiraPassage.centerNode;
	}

	public override bool OnAfterSuppressed()
	{
		return true;
	}

	public override void OnStageRelease()
	{
		this.Model.Suppressed();
	}

	public override void UniqueEscape()
	{
		if (!this._isInit)
		{
			return;
		}
		this.CheckEncounting();
		if (this._attackCooltimer.started)
		{
			this._attackCooltimer.RunTimer();
		}
		if (!this._isArrived && this.CanMove)
		{
			// A move is issued only when the unit is not already moving, so the path is not
			// restarted every tick.
			if (!this.movable.IsMoving())
			{
				this.model.MoveToNode(this._destNode);
			}
			// Reaching the node sets _isArrived before the explosion animation plays. That stops
			// further movement and makes the unit untargetable during the animation.
			if (this.model.GetCurrentNode() == this._destNode)
			{
				this.Arrived();
			}
		}
	}

	/// <summary>
	/// Nearby agents below level 3 get BlackLove, and agents at level 3 or higher are unaffected.
	/// Every non-agent worker near it is sent into panic.
	/// </summary>
	private void CheckEncounting()
	{
		List<WorkerModel> nearWorkers = this.Model.CheckNearWorkerEncounting();
		foreach (WorkerModel workerModel in nearWorkers)
		{
			if (workerModel is AgentModel)
			{
				if ((workerModel as AgentModel).level < 3)
				{
					this.MakeBlackLove(workerModel);
				}
			}
			else
			{
				workerModel.Panic();
			}
		}
	}

	public void OnAnimationInit()
	{
		this._isInit = true;
	}

	public void OnAttackEnd()
	{
		this._isAttacking = false;
		this._attackCooltimer.StartTimer(BlackCorps._attackCooltime.GetRandomFloat());
	}

	public void OnStartAttack(UnitModel target)
	{
		if (target != null)
		{
			this.movable.SetDirection(this.GetDirection(target));
		}
		this._isAttacking = true;
		// Random.value above 0.2 picks the normal attack (0), otherwise the power attack (1), so
		// about one attack in five is a power attack. For example, 0.15 gives 1.
		int attackType = (UnityEngine.Random.value > 0.2f) ? 0 : 1;
		this.AnimScript.Attack(attackType);
	}

	private UnitDirection GetDirection(UnitModel target)
	{
		float x = this.movable.GetCurrentViewPosition().x;
		float x2 = target.GetCurrentViewPosition().x;
		// On equal x the unit faces right.
		return (x <= x2) ? UnitDirection.RIGHT : UnitDirection.LEFT;
	}

	/// <summary>
	/// Retaliates against whoever hit it, but only when it is neither mid-attack nor cooling down.
	/// Clearing the command stops the current movement first.
	/// </summary>
	public override void OnTakeDamage(UnitModel actor, DamageInfo dmg, float value)
	{
		if (this._attackCooltimer.started || this._isAttacking)
		{
			return;
		}
		this.model.ClearCommand();
		this.OnStartAttack(actor);
	}

	public override void OnSuppressed()
	{
		this.PinkCorps.OnBlackCropsSuppressed(this.Model.instanceId);
		this._isSuppressed = true;
	}

	/// <summary>
	/// Called from the attack animation with the attack type chosen in OnStartAttack. It first
	/// collects unique units in the current passage that are targetable. Other BlackCorps, units
	/// already under BlackLove and DEATH_ANGEL_BETRAYER holders are left out. Collecting first
	/// means each unit is hit once even if it has several nodes.
	/// </summary>
	public void GiveDamage(int attackType)
	{
		if (this.currentPassage == null)
		{
			return;
		}
		List<UnitModel> list = new List<UnitModel>();
		MovableObjectNode[] enteredTargets = this.currentPassage.GetEnteredTargets(this.movable);
		foreach (MovableObjectNode movableObjectNode in enteredTargets)
		{
			UnitModel unit = movableObjectNode.GetUnit();
			if (unit != null)
			{
				if (!unit.IsAttackTargetable())
				{
					continue;
				}
				if (!this.CanAttackTarget(unit))
				{
					continue;
				}
				if (list.Contains(unit))
				{
					continue;
				}
				if (unit.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER))
				{
					continue;
				}
				list.Add(unit);
			}
		}
		foreach (UnitModel target in list)
		{
			this.GiveDamage(target, (attackType != 0) ? this._powerAttackDamage : this._normalAttackDamage);
		}
		// The heart effect size is attackType + 1: 1 for a normal hit and 2 for a power hit.
		global::PinkCorps.MakeHeartEffect(attackType + 1, this.movable);
		this.MakeSound("Attack");
	}

	private void Arrived()
	{
		this._isArrived = true;
		this.AnimScript.Explosion();
	}

	public void Explosion()
	{
		Debug.Log(this.sefira.sefiraEnum + " explosion");
		this.GiveSefiraDamage();
	}

	public void OnExplosionEnd()
	{
		this.Model.Suppressed();
	}

	/// <summary>
	/// Triggered by the explosion animation. It collects unique eligible units from every passage
	/// of the sefira, then applies _explosionDamage to each.
	/// </summary>
	private void GiveSefiraDamage()
	{
		List<PassageObjectModel> passageList = this.sefira.passageList;
		List<UnitModel> list = new List<UnitModel>();
		foreach (PassageObjectModel passageObjectModel in passageList)
		{
			ReadOnlyCollection<MovableObjectNode> enteredTargets = passageObjectModel.GetEnteredTargets();
			foreach (MovableObjectNode movableObjectNode in enteredTargets)
			{
				UnitModel unit = movableObjectNode.GetUnit();
				if (unit != null)
				{
					if (!unit.IsAttackTargetable())
					{
						continue;
					}
					if (!this.CanAttackTarget(unit))
					{
						continue;
					}
					if (list.Contains(unit))
					{
						continue;
					}
					list.Add(unit);
				}
			}
		}
		foreach (UnitModel target in list)
		{
			this.GiveDamage(target, this._explosionDamage);
		}
		// Each contained creature in the sefira that has a room counter loses one qliphoth
		// counter; escaped creatures and PinkCorps are skipped.
		foreach (CreatureModel creatureModel in this.sefira.creatureList)
		{
			if (!creatureModel.IsEscaped())
			{
				if (creatureModel.script.HasRoomCounter())
				{
					if (!(creatureModel.script is PinkCorps))
					{
						creatureModel.SubQliphothCounter();
					}
				}
			}
		}
	}

	public override bool CanTakeDamage(UnitModel attacker, DamageInfo dmg)
	{
		// Once it has arrived, the unit takes no damage, so its explosion cannot be interrupted.
		return !this._isArrived;
	}

	public override bool IsAttackTargetable()
	{
		return !this._isArrived && !this._isSuppressed;
	}

	public override bool IsIndirectSuppressable()
	{
		return !this._isSuppressed;
	}

	public override bool IsSensoredInPassage()
	{
		return !this._isSuppressed;
	}

	public override bool IsSuppressable()
	{
		return !this._isSuppressed;
	}

	/// <summary>
	/// Records beforehand whether the target is an agent that is not panicking and has mental above
	/// 0. If this hit leaves that agent alive with mental at or below 0, BlackLove is applied. For
	/// example, an agent with mental 5 left at hp 10 and mental 0 becomes BlackLove.
	/// </summary>
	public void GiveDamage(UnitModel target, DamageInfo damage)
	{
		bool flag = false;
		if (target is AgentModel && !(target as AgentModel).IsPanic() && target.mental > 0f)
		{
			flag = true;
		}
		target.TakeDamage(this.Model, damage);
		if (flag && target.hp > 0f && target.mental <= 0f)
		{
			this.MakeBlackLove(target as AgentModel);
		}
	}

	/// <summary>
	/// Only agents are affected, and an agent already carrying BLACKLOVEBUF is left unchanged, so
	/// the buf is never stacked.
	/// </summary>
	public void MakeBlackLove(WorkerModel target)
	{
		if (target is AgentModel)
		{
			if (target.HasUnitBuf(UnitBufType.BLACKLOVEBUF))
			{
				return;
			}
			target.AddUnitBuf(new BlackLoveBuf(target));
		}
	}

	private List<UnitModel> GetAttackTargets()
	{
		List<UnitModel> list = new List<UnitModel>();
		if (this.currentPassage == null)
		{
			return list;
		}
		foreach (MovableObjectNode movableObjectNode in this.currentPassage.GetEnteredTargets(this.movable))
		{
			UnitModel unit = movableObjectNode.GetUnit();
			if (unit.IsAttackTargetable())
			{
				if (this.CanAttackTarget(unit))
				{
					if (!list.Contains(unit))
					{
						list.Add(unit);
					}
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Other BlackCorps creatures and units already under BlackLove are never attacked.
	/// </summary>
	private bool CanAttackTarget(UnitModel target)
	{
		return (!(target is CreatureModel) || !((target as CreatureModel).script is BlackCorps)) && !target.HasUnitBuf(UnitBufType.BLACKLOVEBUF);
	}

	public string GetSoundSrc(string key)
	{
		string text = string.Empty;
		// A missing key is logged and the out value is returned. MakeSound plays nothing when that
		// value is null or empty.
		if (!this.Model.metaInfo.soundTable.TryGetValue(key, out text))
		{
			Debug.Log("Failed To load Sound src : " + key);
		}
		return text;
	}

	public override SoundEffectPlayer MakeSound(string src)
	{
		string text = string.Empty;
		SoundEffectPlayer result = null;
		text = this.GetSoundSrc(src);
		if (!string.IsNullOrEmpty(text))
		{
			result = SoundEffectPlayer.PlayOnce(text, this.movable.GetCurrentViewPosition());
			result.transform.SetParent(this.Unit.gameObject.transform);
			// The player is reparented under this unit and placed at the camera's local z, so the
			// sound follows the unit.
			result.transform.localPosition = new Vector3(0f, 0f, Camera.main.transform.localPosition.z);
		}
		return result;
	}
}
