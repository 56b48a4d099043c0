/*
 * Drives a roaming combat creature on each fixed update. When it is free to act, it aims at the
 * nearest unit and fires its cannon or blade once that attack's cooldown timer has run out;
 * otherwise it wanders between roaming points. The actions play out through FixerWhiteAnim.
 * OnCannonEnd, OnBladeEnd and OnPrayEnd restart the cooldowns and a short motion delay that keeps
 * it still. Each time its health falls past another 30% step it begins a prayer, and while praying
 * it turns incoming hits back onto the attacker. Its death effect damages every unit that
 * GetTargets returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FixerWhite : FixerCreature
{
	private void PrepareAttack(UnitModel target)
	{
		StopMovement();
		movable.SetDirection(GetTargetDirection(target));
	}

	public FixerWhiteAnim animScript
	{
		get
		{
			if (this._animScript == null)
			{
				this._animScript = this.Unit.animTarget as FixerWhiteAnim;
			}
			return this._animScript;
		}
	}

	/// <summary>
	/// Does nothing once health is zero. Otherwise the count rises even before the animation is
	/// asked to start, which moves OnTakeDamage on to its next threshold.
	/// </summary>
	private void Pray()
	{
		if (this.model.hp <= 0f)
		{
			return;
		}
		this.prayCnt++;
		this.animScript.TryPray();
	}

	public void OnPrayEnd()
	{
		this.motionDelayTimer.StartTimer(FixerWhite.motionDelay);
	}

	private void BladeStart()
	{
		this.animScript.OnBladeStart();
	}

	public void OnBladeEnd()
	{
		this.motionDelayTimer.StartTimer(FixerWhite.motionDelay);
		this.bladeCoolTimer.StartTimer(FixerWhite.bladeCoolTime);
	}

	private void CannonStart()
	{
		this.animScript.OnCannonStart();
	}

	public void OnCannonEnd()
	{
		this.motionDelayTimer.StartTimer(FixerWhite.motionDelay);
		this.cannonCoolTimer.StartTimer(FixerWhite.cannonCoolTime);
	}

	public void OnDeadSceneEffect()
	{
		List<UnitModel> targets = this.GetTargets(float.MaxValue, false);
		foreach (UnitModel unitModel in targets)
		{
			unitModel.TakeDamage(this.model, FixerWhite.dSceneDamage);
			DamageParticleEffect damageParticleEffect = DamageParticleEffect.Invoker(unitModel, FixerWhite.dSceneDamage.type, this.model);
		}
	}

	private void MakeMovement()
	{
		MapNode creatureRoamingPoint = MapGraph.instance.GetCreatureRoamingPoint();
		this.model.MoveToNode(creatureRoamingPoint);
		this.animScript.OnMove();
	}

	private void StopMovement()
	{
		this.movable.StopMoving();
		this.animScript.OnStop();
	}

	/// <summary>
	/// While the motion delay runs, it is advanced here and blocks all action. This is the only
	/// place that timer ticks. Otherwise acting is allowed only when no blade, cannon or prayer
	/// animation is playing, which also stops TryAttack from restarting an attack mid-animation.
	/// </summary>
	private bool IsMovable()
	{
		if (this.motionDelayTimer.started)
		{
			this.motionDelayTimer.RunTimer();
			return false;
		}
		return !this.IsUsingBlade() && !this.IsShootingCannon() && !this.IsPraying();
	}

	private bool IsUsingBlade()
	{
		return this.animScript.IsUsingBlade();
	}

	private bool IsShootingCannon()
	{
		return this.animScript.IsShootingCannon();
	}

	private bool IsPraying()
	{
		return this.animScript.IsPraying();
	}

	private SoundEffectPlayer MakeReflectSound()
	{
		return this.animScript.MakeReflectSound(1f);
	}

	/// <summary>
	/// Every read draws a fresh random value, here between 1 and 1.5 seconds. The other timing
	/// properties below work the same way with their own bounds.
	/// </summary>
	private static float motionDelay
	{
		get
		{
			return UnityEngine.Random.Range(1f, 1.5f);
		}
	}

	private static float cannonCoolTime
	{
		get
		{
			return UnityEngine.Random.Range(19f, 21f);
		}
	}

	private static float cannonInitCoolTime
	{
		get
		{
			return UnityEngine.Random.Range(12f, 15f);
		}
	}

	private static float bladeCoolTime
	{
		get
		{
			return UnityEngine.Random.Range(55f, 60f);
		}
	}

	private static float bladeInitCoolTime
	{
		get
		{
			return UnityEngine.Random.Range(40f, 45f);
		}
	}

	public override void OnViewInit(CreatureUnit unit)
	{
		base.OnViewInit(unit);
		this.animScript.SetScript(this);
		this.cannonCoolTimer.StartTimer(FixerWhite.cannonInitCoolTime);
		this.bladeCoolTimer.StartTimer(FixerWhite.bladeInitCoolTime);
	}

	public override bool OnAfterSuppressed()
	{
		this.OnDie();
		return false;
	}

	/// <summary>
	/// Prays when the health ratio falls below 1 - 0.3 × (prayCnt + 1), so below 0.7, then 0.4,
	/// then 0.1; after three prayers the threshold is negative and never met. Example: maxHp 200
	/// and hp 130 give 0.65 &lt; 0.7, so it prays, and the next prayer waits for hp under 80. One
	/// hit that crosses several thresholds still triggers only one prayer.
	/// </summary>
	public override void OnTakeDamage(UnitModel actor, DamageInfo dmg, float value)
	{
		base.OnTakeDamage(actor, dmg, value);
		float num = this.model.hp / this.model.maxHp;
		if (1.0 - 0.3 * (double)(this.prayCnt + 1) > (double)num)
		{
			this.Pray();
		}
	}

	/// <summary>
	/// While praying, the attacker takes the same DamageInfo with this creature as the source, and
	/// nothing lands here. During the blade animation damage is refused outright; otherwise the
	/// base rule decides.
	/// </summary>
	public override bool CanTakeDamage(UnitModel attacker, DamageInfo dmg)
	{
		if (this.IsPraying())
		{
			if (attacker != null && dmg != null)
			{
				attacker.TakeDamage(this.model, dmg);
				DamageParticleEffect.Invoker(attacker, dmg.type, this.model);
			}
			this.MakeReflectSound();
			return false;
		}
		return !this.IsUsingBlade() && base.CanTakeDamage(attacker, dmg);
	}

	public override void OnFixedUpdate(CreatureModel creature)
	{
		base.OnFixedUpdate(creature);
		if (this.model.hp <= 0f)
		{
			return;
		}
		if (!this.IsMovable())
		{
			this.StopMovement();
			return;
		}
		UnitModel nearest = this.GetNearest(float.MaxValue, true);
		if (nearest == null)
		{
			nearest = this.GetNearest(float.MaxValue, false);
			if (nearest == null)
			{
				this.MoveAround();
			}
			else if (!this.TryAttack(nearest))
			{
				this.MoveAround();
			}
		}
		else if (!this.TryAttack(nearest))
		{
			this.MoveAround();
		}
	}

	private void MoveAround()
	{
		if (this.movable.InElevator())
		{
			this.animScript.OnStop();
			return;
		}
		if (!this.movable.IsMoving())
		{
			this.MakeMovement();
			return;
		}
		this.animScript.OnMove();
	}

	/// <summary>
	/// The cooldowns advance only here, so they pause while no target exists. A timer that is not
	/// started counts as ready, and the cannon wins when both are ready. The cooldown itself
	/// restarts in OnCannonEnd or OnBladeEnd, not here. A false result makes the caller wander.
	/// </summary>
	private bool TryAttack(UnitModel nearest)
	{
		this.cannonCoolTimer.RunTimer();
		this.bladeCoolTimer.RunTimer();
		if (!this.cannonCoolTimer.started)
		{
			this.PrepareAttack(nearest);
			this.CannonStart();
			return true;
		}
		if (!this.bladeCoolTimer.started)
		{
			this.PrepareAttack(nearest);
			this.BladeStart();
			return true;
		}
		return false;
	}

	private const float _motionDelayMin = 1f;

	private const float _motionDelayMax = 1.5f;

	private const float _cannonCoolTimeMin = 19f;

	private const float _cannonCoolTimeMax = 21f;

	private const float _cannonInitCoolTimeMin = 12f;

	private const float _cannonInitCoolTimeMax = 15f;

	private const float _bladeCoolTimeMin = 55f;

	private const float _bladeCoolTimeMax = 60f;

	private const float _bladeInitCoolTimeMin = 40f;

	private const float _bladeInitCoolTimeMax = 45f;

	private Timer motionDelayTimer = new Timer();

	private const int _laserDmgMin = 10;

	private const int _laserDmgMax = 12;

	private const RwbpType _laserType = RwbpType.W;

	public static DamageInfo LaserDamage
	{
		get
		{
			return new DamageInfo(RwbpType.W, 10, 12);
		}
	}

	private Timer cannonCoolTimer = new Timer();

	private Timer bladeCoolTimer = new Timer();

	private const int _cloudDmgMin = 4;

	private const int _cloudDmgMax = 6;

	private const RwbpType _cloudType = RwbpType.W;

	public static DamageInfo CloudDamage
	{
		get
		{
			return new DamageInfo(RwbpType.W, 4, 6);
		}
	}

	private int prayCnt;

	private const int _dSceneDmgMin = 12;

	private const int _dSceneDmgMax = 15;

	private const RwbpType _dSceneType = RwbpType.W;

	private static DamageInfo dSceneDamage
	{
		get
		{
			return new DamageInfo(RwbpType.W, 12, 15);
		}
	}

	private FixerWhiteAnim _animScript;
}
