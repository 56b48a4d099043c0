/*
 * Runs a boss creature as a phase machine: OnFixedUpdate ticks the cooldown timers every frame and
 * dispatches on _phase, while the public On... callbacks, which this class never calls itself,
 * move the phase on from outside; the animation script receives this instance in OnViewInit. In
 * DEFAULT it roams, chases and melee attacks, and starts a capsule skill when a cooldown lapses.
 * The skills are an orange dash across the connected horizontal passages, a blue chain of teleport
 * strikes on up to eight marked workers, and a green timed heal once enough damage has built up.
 * At or below a quarter of max HP it can instead start an ultimate chain on up to six workers that
 * cannot be damaged and ends in a heal. Damage taken during some capsule phases can knock it into
 * GROGGY. Chosen targets carry a FixerClawTargetBuf, which is removed when they are struck,
 * dropped or when the skill ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FixerClaw : FixerCreature
{
	/// <summary>
	/// SkillStart sets the CAPSULE_* phases and the start callbacks set the SKILL_* phases. DELAY_*
	/// is set once a blue or orange skill has run out. In ATTACK, CAPSULE_ORANGE/GREEN/BLUE and the
	/// DELAY phases, OnFixedUpdate only stops and waits for a callback.
	/// </summary>
	public enum Phase
	{
		DEFAULT, ATTACK, CAPSULE_ORANGE, CAPSULE_GREEN, CAPSULE_BLUE, CAPSULE_ALL, SKILL_ORANGE, SKILL_GREEN, SKILL_BLUE, SKILL_ALL, DELAY_ORANGE, DELAY_BLUE, GROGGY, DEAD
	}

	/// <summary>
	/// Picks the skill for SkillStart and the animation script; NONE is never passed by this class.
	/// </summary>
	public enum Capsule
	{
		NONE, ORANGE, BLUE, GREEN, ALL
	}
	
    private const float _motionDelayMin = 0.5f;
    private const float _motionDelayMax = 1f;
    /// <summary>
    /// Each read of these static properties draws a new UnityEngine.Random.Range value, so every
    /// timer start rerolls its length; here it is 0.5 to 1 s.
    /// </summary>
    private static float motionDelay
    {
        get
        {
            return UnityEngine.Random.Range(_motionDelayMin, _motionDelayMax);
        }
    }
    
    /// <summary>
    /// Groggy lasts 10 to 12 s before the animation is told the timer ended.
    /// </summary>
    private const float _groggyTimeMin = 10f;
    private const float _groggyTimeMax = 12f;
    private static float groggyTime
    {
        get
        {
            return UnityEngine.Random.Range(_groggyTimeMin, _groggyTimeMax);
        }
    }
    
    /// <summary>
    /// Length of the heal cast in SKILL_GREEN before Heal runs, 8 to 10 s.
    /// </summary>
    private const float _healTimeMin = 8f;
    private const float _healTimeMax = 10f;
    private static float healTime
    {
        get
        {
            return UnityEngine.Random.Range(_healTimeMin, _healTimeMax);
        }
    }

    /// <summary>
    /// Pause between blue hops, started by OnBlueAttackEnd and ticked in SKILL_BLUE.
    /// </summary>
    private const float _blueAttackTimeMin = 0.45f;
    private const float _blueAttackTimeMax = 0.5f;
    private static float blueAttackTime
    {
        get
        {
            return UnityEngine.Random.Range(_blueAttackTimeMin, _blueAttackTimeMax);
        }
    }
    
    private Timer blueAttackTimer = new Timer();
    
    /// <summary>
    /// Same pause for the ultimate hops, started by OnUltimateAttackEnd.
    /// </summary>
    private const float _ultiAttackTimeMin = 0.45f;
    private const float _ultiAttackTimeMax = 0.5f;
    private static float ultiAttackTime
    {
        get
        {
            return UnityEngine.Random.Range(_ultiAttackTimeMin, _ultiAttackTimeMax);
        }
    }
    
    private Timer ultiAttackTimer = new Timer();
    
    /// <summary>
    /// Regular capsule cooldown of 40 to 45 s; the initial range has equal bounds, so the first
    /// capsule always waits 30 s after OnViewInit.
    /// </summary>
    private const float _capsuleCoolTimeMin = 40f;
    private const float _capsuleCoolTimeMax = 45f;

    private const float _capsuleInitCoolTimeMin = 30f;
    private const float _capsuleInitCoolTimeMax = 30f;
    
    private static float capsuleCoolTime
    {
        get
        {
            return UnityEngine.Random.Range(_capsuleCoolTimeMin, _capsuleCoolTimeMax);
        }
    }

    private static float capsuleInitCoolTime
    {
        get
        {
            return UnityEngine.Random.Range(_capsuleInitCoolTimeMin, _capsuleInitCoolTimeMax);
        }
    }
    
    /// <summary>
    /// Ultimate cooldown of 60 to 85 s, started only when the ultimate ends; CheckUlti refuses
    /// while it runs.
    /// </summary>
    private const float _ultiCapsuleCoolTimeMin = 60f;
    private const float _ultiCapsuleCoolTimeMax = 85f;
    private static float ultiCapsuleCoolTime
    {
        get
        {
            return UnityEngine.Random.Range(_ultiCapsuleCoolTimeMin, _ultiCapsuleCoolTimeMax);
        }
    }
    
    /// <summary>
    /// How long CAPSULE_ALL waits before the ultimate chain begins, 6 to 9 s.
    /// </summary>
    private const float _ultiCastingTimeMin = 6f;
    private const float _ultiCastingTimeMax = 9f;
    private static float ultiCastingTime
    {
        get
        {
            return UnityEngine.Random.Range(_ultiCastingTimeMin, _ultiCastingTimeMax);
        }
    }

    /// <summary>
    /// capsuleCoolTimer not being started is the signal in DEFAULT that a capsule skill may begin.
    /// </summary>
    private Timer capsuleCoolTimer = new Timer();
    private Timer ultiCapsuleCoolTimer = new Timer();
    private Timer ultiCastingTimer = new Timer();

    /// <summary>
    /// Both bounds are 150, so each heal restores 150 HP, capped at max HP.
    /// </summary>
    private const float _healValueMin = 150f;
    private const float _healValueMax = 150f;
    private static float healValue
    {
        get
        {
            return UnityEngine.Random.Range(_healValueMin, _healValueMax);
        }
    }
    
    private const int _atkDmgMin = 15;
    private const int _atkDmgMax = 25;
    private const RwbpType _atkDmgType = RwbpType.R;
    /// <summary>
    /// Each getter builds a new DamageInfo from a type and a min/max pair.
    /// </summary>
    private static DamageInfo atkDmg
    {
        get
        {
            return new DamageInfo(_atkDmgType, _atkDmgMin, _atkDmgMax);
        }
    }
    
    /// <summary>
    /// The two strong-attack hits use identical values, 25 to 40 R each.
    /// </summary>
    private const int _strFirstDmgMin = 25;
    private const int _strFirstDmgMax = 40;
    private const RwbpType _strFirstDmgType = RwbpType.R;
    private static DamageInfo strFirstDmg
    {
        get
        {
            return new DamageInfo(_strFirstDmgType, _strFirstDmgMin, _strFirstDmgMax);
        }
    }
    
    private const int _strSecondDmgMin = 25;
    private const int _strSecondDmgMax = 40;
    private const RwbpType _strSecondDmgType = RwbpType.R;
    private static DamageInfo strSecondDmg
    {
        get
        {
            return new DamageInfo(_strSecondDmgType, _strSecondDmgMin, _strSecondDmgMax);
        }
    }

    /// <summary>
    /// Fixed 100 R damage dealt once per unit touched during an orange dash.
    /// </summary>
    private const int _orangeDmgMin = 100;
    private const int _orangeDmgMax = 100;
    private const RwbpType _orangeDmgType = RwbpType.R;
    private static DamageInfo orangeDmg
    {
        get
        {
            return new DamageInfo(_orangeDmgType, _orangeDmgMin, _orangeDmgMax);
        }
    }
    
    private const int _blueDmgMin = 25;
    private const int _blueDmgMax = 35;
    private const RwbpType _blueDmgType = RwbpType.B;
    private static DamageInfo blueDmg
    {
        get
        {
            return new DamageInfo(_blueDmgType, _blueDmgMin, _blueDmgMax);
        }
    }
    
    /// <summary>
    /// Dealt by each ultimate teleport strike on its target; the next value is for units the path
    /// collider touches.
    /// </summary>
    private const int _ultiDmgMin = 60;
    private const int _ultiDmgMax = 85;
    private const RwbpType _ultiDmgType = RwbpType.P;
    private static DamageInfo ultiDmg
    {
        get
        {
            return new DamageInfo(_ultiDmgType, _ultiDmgMin, _ultiDmgMax);
        }
    }
    
    private const int _ultiMoveDmgMin = 60;
    private const int _ultiMoveDmgMax = 65;
    private const RwbpType _ultiMoveDmgType = RwbpType.P;
    private static DamageInfo ultiMoveDmg
    {
        get
        {
            return new DamageInfo(_ultiMoveDmgType, _ultiMoveDmgMin, _ultiMoveDmgMax);
        }
    }

    /// <summary>
    /// Groggy triggers when damage taken in the tracked capsule phases exceeds this, not when it
    /// equals it.
    /// </summary>
    private const float _cancelNeededDmg = 200f;
    
    /// <summary>
    /// Once damage counted into accumulatedDmg_green reaches this, DEFAULT starts the green heal.
    /// </summary>
    private const float _greenCapsuleNeededDmg = 120f;
    
    /// <summary>
    /// Chance that a lapsed cooldown tries blue first; if blue finds no target, orange runs
    /// instead.
    /// </summary>
    private const float _blueCapsuleProb = 0.4f;

    /// <summary>
    /// Chance that a melee attack uses animation kind 2.
    /// </summary>
    private const float _atkSpecialProb = 0.4f;
    
    /// <summary>
    /// HP ratio at or below which the ultimate becomes available.
    /// </summary>
    private const float _ultiCondition_Hp = 0.25f;

    /// <summary>
    /// Maximum number of workers marked for one blue or ultimate chain.
    /// </summary>
    private const int _blueAtkMax = 8;

    private const int _ultiAtkMax = 6;

    /// <summary>
    /// Factor applied to model.movementScale during the orange dash and divided out again by
    /// SpeedDown.
    /// </summary>
    private const float _movementScale_Orange = 25f;

    /// <summary>
    /// Units within this range are chased; within _atkRange an attack starts; _atkDmgRange is the
    /// slightly wider range used when the hit lands.
    /// </summary>
    private const float _recognizeRange = 15f;
    
    private const float _atkRange = 3f;
    
    private const float _atkDmgRange = 3.5f;

    private const float _orangeDmgRange = 1.5f;

    private const string _healEffectSrc = "Effect/RecoverHP";

    private const string _strongBloodEffectSrc = "Effect/Creature/FixerClaw/FixerClawStrongBlood";
    
    private const string _colliderSrc = "Effect/Creature/FixerClaw/FixerClawUltimateCollider";

    /// <summary>
    /// Current phase; every branch in OnFixedUpdate and the damage handlers keys off it.
    /// </summary>
    private FixerClaw.Phase _phase;

    private FixerClawAnim _animScript;
    
    /// <summary>
    /// Casts Unit.animTarget lazily and caches it; while the cast yields null, each access retries
    /// it.
    /// </summary>
    public FixerClawAnim animScript
    {
        get
        {
            if (_animScript == null)
            {
                _animScript = Unit.animTarget as FixerClawAnim;
            }
            return _animScript;
        }
    }

    /// <summary>
    /// Tracks whether the orange multiplier is applied, so SpeedUp and SpeedDown multiply and
    /// divide exactly once each.
    /// </summary>
    private bool speedUp;
    
    /// <summary>
    /// Damage toward the green heal; it is reset by StartHeal, Heal, and every hit taken in
    /// CAPSULE_GREEN or SKILL_GREEN.
    /// </summary>
    private float accumulatedDmg_green;
    
    /// <summary>
    /// Damage toward groggy, counted only through OnTakeDamage_Capsule and reset by SkillStart, by
    /// reaching groggy and by OnUltimateSkillEnd.
    /// </summary>
    private float accumulatedDmg_groggy;

    /// <summary>
    /// While this runs, OnFixedUpdate only ticks it and keeps the creature stopped.
    /// </summary>
    private Timer motionDelayTimer = new Timer();
    
    private Timer groggyTimer = new Timer();
    
    private Timer healTimer = new Timer();

    /// <summary>
    /// Unit last chased in DEFAULT, so the move order is not reissued each frame; cleared by
    /// MakeMovement and StopMovement.
    /// </summary>
    private UnitModel moveTarget;

    /// <summary>
    /// Workers marked for the current blue or ultimate chain; each carries a FixerClawTargetBuf
    /// until it is struck or cleared.
    /// </summary>
    private List<UnitModel> skillTargets = new List<UnitModel>();
    
    /// <summary>
    /// Units already hit in the current orange dash, so each takes orangeDmg once per dash.
    /// </summary>
    private List<UnitModel> damagedUnits = new List<UnitModel>();
    
    /// <summary>
    /// Dash destination, kept so that a stalled move can be resumed toward the same end.
    /// </summary>
    private MapNode orangeTargetNode;
    
    /// <summary>
    /// Hands this instance to the animation script and starts the 30 s initial capsule cooldown, so
    /// no capsule fires right after spawning.
    /// </summary>
    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript.SetScript(this);

        capsuleCoolTimer.StartTimer(capsuleInitCoolTime);
        _phase = Phase.DEFAULT;
        speedUp = false;
    }

    /// <summary>
    /// DEAD stops all further OnFixedUpdate logic; under the Kether E0 boss the current boss base
    /// is also notified.
    /// </summary>
    public override bool OnAfterSuppressed()
    {
        _phase = Phase.DEAD;
        OnDie();
        if (SefiraBossManager.Instance.IsKetherBoss(KetherBossType.E0))
        {
            ((KetherBoss.KetherZeroBossBase) SefiraBossManager.Instance.CurrentBossBase).OnFixerClawSuppressed();
        }
        return false;
    }

    /// <summary>
    /// Each frame skips dead creatures, ticks both cooldowns, lets any motion delay block the rest,
    /// then runs the handler for the phase.
    /// </summary>
    public override void OnFixedUpdate(CreatureModel creature)
    {
	    base.OnFixedUpdate(creature);
	    if (model.hp <= 0)
	    {
		    return;
	    }
	    if (_phase == Phase.DEAD)
	    {
		    return;
	    }

	    // The cooldowns are ticked before the motion-delay check, so they keep counting during
	    // delays and in every phase.
	    capsuleCoolTimer.RunTimer();
	    ultiCapsuleCoolTimer.RunTimer();

	    // IsMovable also ticks motionDelayTimer, so this check is what counts the delay down.
	    if (!IsMovable())
	    {
		    StopMovement();
		    return;
	    }

	    switch (_phase)
	    {
		    case Phase.DEFAULT: 
			    OnFixedUpdate_Default();
			    break;
		    case Phase.CAPSULE_ALL:
			    OnFixedUpdate_Capsule_All();
			    break;
		    case Phase.SKILL_ORANGE:
			    OnFixedUpdate_Skill_Orange();
			    break;
		    case Phase.SKILL_BLUE:
			    OnFixedUpdate_Skill_Blue();
			    break;
		    case Phase.SKILL_GREEN:
			    OnFixedUpdate_Skill_Green();
			    break;
		    case Phase.SKILL_ALL:
			    OnFixedUpdate_Skill_All();
			    break;
		    case Phase.GROGGY:
			    OnFixedUpdate_Groggy();
			    break;
		    // Waiting phases also drop the orange speed boost, so leaving SKILL_ORANGE through
		    // OnOrangeArrive or any other route restores normal speed.
		    default:
			    SpeedDown();
			    StopMovement();
			    break;
	    }
    }

    private void OnFixedUpdate_Capsule_All()
    {
	    StopMovement();
	    if (ultiCastingTimer.RunTimer())
	    {
		    AttackNext();
	    }
    }
	
    /// <summary>
    /// Priority order: roam while outside a passage, then ultimate, then a capsule when its
    /// cooldown lapsed, then heal, then chase or melee.
    /// </summary>
    private void OnFixedUpdate_Default()
    {
	    if (currentPassage == null)
	    {
		    if (!movable.IsMoving())
		    {
			    MakeMovement();
		    }
		    return;
	    }

	    if (CheckUlti())
	    {
		    SkillStart(Capsule.ALL);
		    return;
	    }

	    // The cooldown restarts at once so the next frame does not start another capsule;
	    // OnSkillEnd restarts it again for blue and orange. Example: with Random.value 0.3 < 0.4,
	    // blue is tried, and with no valid workers orange runs.
	    if (!capsuleCoolTimer.started)
	    {
		    capsuleCoolTimer.StartTimer(capsuleCoolTime);
		    if (UnityEngine.Random.value < _blueCapsuleProb)
		    {
			    // This call only checks that a target exists; SkillStart(BLUE) clears the marks
			    // and draws a new sample.
			    if (GetSkillTargets(Capsule.BLUE))
			    {
				    SkillStart(Capsule.BLUE);
				    return;
			    }
		    }
		    SkillStart(Capsule.ORANGE);
		    return;
	    }

	    if (accumulatedDmg_green >= _greenCapsuleNeededDmg)
	    {
		    StartHeal();
		    return;
	    }
		    
	    // Nothing is in recognition range, so a tracked target is dropped for a new roam point if
	    // it left the passage, changed passage or became untargetable.
	    UnitModel attackTarget = GetNearest(_recognizeRange);
	    if (attackTarget == null)
	    {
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
		    // In an elevator only the stop animation plays, without a new move order.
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
		    return;
	    }

	    UnitModel targetForAttack = GetNearest(_atkRange);
	    if (targetForAttack == null)
	    {
		    // Issue the move order only once per target, since reissuing it every frame would
		    // restart the path.
		    if (moveTarget != null && moveTarget == attackTarget)
		    {
			    return;
		    }
		    moveTarget = attackTarget;
		    model.MoveToMovable(moveTarget.GetMovableNode());
		    return;
	    }
	    PrepareAttack(targetForAttack);
	    AttackStart();
    }

    /// <summary>
    /// Keeps the boost applied and damages everything within 1.5 each frame; damagedUnits limits
    /// this to one hit per unit per dash.
    /// </summary>
    private void OnFixedUpdate_Skill_Orange()
    {
	    SpeedUp();
	    
	    // Copies the result so that dealing damage cannot change the list being iterated.
	    List<UnitModel> targets = new List<UnitModel>(GetTargets(_orangeDmgRange));
	    if (targets.Count > 0)
	    {
		    foreach (UnitModel target in targets)
		    {
			    if (!damagedUnits.Contains(target))
			    {
				    damagedUnits.Add(target);
				    GiveDamage(target, orangeDmg);
			    }
		    }
	    }
	    // If the movement stopped before the end callback fired, the dash is resumed toward the
	    // kept node, or finished at once when no node or command is available.
	    if (!movable.IsMoving())
	    {
		    if (orangeTargetNode == null)
		    {
			    orangeTargetNode = GetOrangeTargetNode();
		    }
		    if (orangeTargetNode != null)
		    {
			    model.MoveToNode(orangeTargetNode);
			    CreatureCommand cmd = model.GetCreatureCurrentCmd();
			    if (cmd != null)
			    {
				    cmd.SetEndCommand(OnOrangeArrive);
			    }
			    else
			    {
				    OnOrangeArrive();
			    }
		    }
		    else
		    {
			    OnOrangeArrive();
		    }
	    }
    }

    /// <summary>
    /// During the dash a rabbit teleport ends the dash and returns false instead of deferring to
    /// the base.
    /// </summary>
    public override bool TryRabbitTeleport(MapNode node)
    {
	    if (_phase == Phase.SKILL_ORANGE)
	    {
		    OnOrangeArrive();
		    return false;
	    }
	    return base.TryRabbitTeleport(node);
    }

    /// <summary>
    /// Each time blueAttackTimer reports true, the next blue hop runs; OnBlueAttackEnd restarts the
    /// timer after each hop.
    /// </summary>
    private void OnFixedUpdate_Skill_Blue()
    {
	    StopMovement();
	    if (blueAttackTimer.RunTimer())
	    {
		    BlueAttackNext();
	    }
    }
    
    /// <summary>
    /// When the heal cast ends, HP is restored and the animation is told to play its last step.
    /// </summary>
    private void OnFixedUpdate_Skill_Green()
    {
	    StopMovement();
	    if (healTimer.RunTimer())
	    {
		    Heal();
		    AttackLast();
	    }
    }
    
    private void OnFixedUpdate_Skill_All()
    {
	    StopMovement();
	    if (ultiAttackTimer.RunTimer())
	    {
		    UltiAttackNext();
	    }
    }
    
    private void OnFixedUpdate_Groggy()
    {
	    StopMovement();
	    if (groggyTimer.RunTimer())
	    {
		    GroggyTimerEnd();
	    }
    }

    /// <summary>
    /// Example: with maxHp 1000 and hp 250, the ratio 0.25 is not above 0.25, so the ultimate
    /// starts if its cooldown is not running.
    /// </summary>
    private bool CheckUlti()
    {
	    float hp = model.hp;
	    float maxHp = model.maxHp;
	    if (hp / maxHp > _ultiCondition_Hp)
	    {
		    return false;
	    }

	    if (ultiCapsuleCoolTimer.started)
	    {
		    return false;
	    }

	    return true;
    }

    /// <summary>
    /// During SKILL_ALL these three queries are turned off on top of what the base returns.
    /// </summary>
    public override bool HasEscapeUI()
    {
	    return base.HasEscapeUI() && _phase != Phase.SKILL_ALL;
    }

    public override bool IsSensoredInPassage()
    {
	    return base.IsSensoredInPassage() && _phase != Phase.SKILL_ALL;
    }

    public override bool IsAutoSuppressable()
    {
	    return base.IsAutoSuppressable() && _phase != Phase.SKILL_ALL;
    }

    /// <summary>
    /// The whole ultimate, from cast to chain, cannot be damaged.
    /// </summary>
    public override bool CanTakeDamage(UnitModel attacker, DamageInfo dmg)
    {
	    switch (_phase)
	    {
		    case Phase.CAPSULE_ALL:
		    case Phase.SKILL_ALL:
			    return false;
	    }
	    return base.CanTakeDamage(attacker, dmg);
    }

    /// <summary>
    /// hp is read before base.OnTakeDamage runs; the phase decides which counters this hit feeds.
    /// </summary>
    public override void OnTakeDamage(UnitModel actor, DamageInfo dmg, float value)
    {
	    float hp = model.hp;
	    float maxHp = model.maxHp;
	    if (hp <= 0)
	    {
		    return;
	    }

	    switch (_phase)
	    {
		    case Phase.CAPSULE_GREEN:
		    case Phase.SKILL_GREEN:
			    // Being hit while healing wipes green progress, and the hit feeds groggy, so 200+
			    // damage cancels the heal.
			    accumulatedDmg_green = 0;
			    OnTakeDamage_Capsule(value);
			    break;
		    case Phase.CAPSULE_BLUE:
			    accumulatedDmg_green += value;
			    OnTakeDamage_Capsule(value);
			    break;
		    // During the blue hops damage feeds only the heal counter and cannot cause groggy.
		    case Phase.SKILL_BLUE:
			    accumulatedDmg_green += value;
			    break;
		    default:
			    accumulatedDmg_green += value;
			    break;
	    }

	    // Treats hp as post-hit and hp + value as pre-hit. Example: maxHp 1000, hp 240, value 30
	    // gives 0.24 ≤ 0.25 and 0.27 > 0.25, so a running ultimate cooldown is cut to 0.01 s and
	    // the ultimate comes back almost at once.
	    if (hp / maxHp <= _ultiCondition_Hp && (hp + value) / maxHp > _ultiCondition_Hp && ultiCapsuleCoolTimer.started)
	    {
		    ultiCapsuleCoolTimer.StartTimer(0.01f);
	    }

	    base.OnTakeDamage(actor, dmg, value);
    }

    /// <summary>
    /// Example: hits of 80, 80 and 50 total 210 &gt; 200, so the counter resets and groggy starts.
    /// </summary>
    private void OnTakeDamage_Capsule(float value)
    {
	    accumulatedDmg_groggy += value;
	    if (accumulatedDmg_groggy > _cancelNeededDmg)
	    {
		    accumulatedDmg_groggy = 0;
		    StartGroggy();
	    }
    }
    
    /// <summary>
    /// A blue skill cut off during CAPSULE_BLUE gets a full new capsule cooldown; other interrupted
    /// phases keep the timer already running.
    /// </summary>
    private void StartGroggy()
    {
	    groggyTimer.StartTimer(groggyTime);
	    if (_phase == Phase.CAPSULE_BLUE)
	    {
		    capsuleCoolTimer.StartTimer(capsuleCoolTime);
	    }
	    _phase = Phase.GROGGY;
	    animScript.OnGroggyStart();
	    ClearSkillTargets();
	    damagedUnits.Clear();
    }

    private void GroggyTimerEnd()
    {
	    animScript.OnGroggyTimerEnd();
    }

    /// <summary>
    /// Returns to DEFAULT after a motion delay, so the creature does not act on the same frame it
    /// recovers.
    /// </summary>
    public void OnGroggyEnd()
    {
	    _phase = Phase.DEFAULT;
	    motionDelayTimer.StartTimer(motionDelay);
    }

    private void StartHeal()
    {
	    accumulatedDmg_green = 0;
	    SkillStart(Capsule.GREEN);
    }
    
    /// <summary>
    /// Also reached from OnUltimateSkillEnd, so every ultimate is followed by a heal cast.
    /// </summary>
    public void OnStartHealing()
    {
	    _phase = Phase.SKILL_GREEN;
	    healTimer.StartTimer(healTime);
    }

    /// <summary>
    /// Example: maxHp 1000, hp 900 gives a missing 100, not above 150, so hp is set to 1000; hp 700
    /// gives a missing 300, so hp becomes 850.
    /// </summary>
    private void Heal()
    {
	    accumulatedDmg_green = 0;
	    if (model.hp <= 0)
	    {
		    return;
	    }
	    float val = healValue;
	    if (model.maxHp - model.hp > val)
	    {
		    model.hp += val;
	    }
	    else
	    {
		    model.hp = model.maxHp;
	    }
	    MakeEffect(animScript.gameObject, _healEffectSrc, true);
    }

    private void PrepareAttack(UnitModel target)
    {
	    StopMovement();
	    movable.SetDirection(GetTargetDirection(target));
    }
    
    /// <summary>
    /// Kind 2 has a 0.4 chance; otherwise 0 and 1 split the remaining 0.6 evenly, so each has an
    /// overall chance of 0.3.
    /// </summary>
    private void AttackStart()
    {
	    StopMovement();
	    _phase = Phase.ATTACK;
	    
	    int kind = 0;
	    if (UnityEngine.Random.value < _atkSpecialProb)
	    {
		    kind = 2;
	    }
	    else
	    {
		    kind = UnityEngine.Random.value < 0.5f ? 0 : 1;
	    }
	    animScript.OnAttackStart(kind);
    }

    public void OnAttackEnd()
    {
	    motionDelayTimer.StartTimer(motionDelay);
	    _phase = Phase.DEFAULT;
    }

    /// <summary>
    /// Resets groggy progress and any previous marks before each skill, so damage and targets never
    /// carry over between skills.
    /// </summary>
    private void SkillStart(Capsule capsule)
    {
	    StopMovement();
	    accumulatedDmg_groggy = 0;
	    ClearSkillTargets();
	    damagedUnits.Clear();
	    switch (capsule)
	    {
		    case Capsule.ORANGE:
			    _phase = Phase.CAPSULE_ORANGE;
			    break;
		    // Targets are drawn here for blue and for the ultimate; orange and green need none.
		    case Capsule.BLUE:
			    _phase = Phase.CAPSULE_BLUE;
			    GetSkillTargets(capsule);
			    break;
		    case Capsule.GREEN:
			    _phase = Phase.CAPSULE_GREEN;
			    break;
		    case Capsule.ALL:
			    _phase = Phase.CAPSULE_ALL;
			    ultiCastingTimer.StartTimer(ultiCastingTime);
			    GetSkillTargets(capsule);
			    break;
	    }
	    animScript.OnSkillStart(capsule);
    }

    /// <summary>
    /// Capsule cooldown restarts only when a blue or orange skill ends; green and the ultimate
    /// leave it alone.
    /// </summary>
    public void OnSkillEnd()
    {
	    StopMovement();
	    if (_phase == Phase.SKILL_BLUE || _phase == Phase.SKILL_ORANGE || _phase == Phase.DELAY_BLUE || _phase == Phase.DELAY_ORANGE)
	    {
		    capsuleCoolTimer.StartTimer(capsuleCoolTime);
	    }
	    motionDelayTimer.StartTimer(motionDelay);
	    _phase = Phase.DEFAULT;
	    ClearSkillTargets();
	    damagedUnits.Clear();
    }

    /// <summary>
    /// Parented effects sit at the anchor with identity local values; unparented ones go on the
    /// effect layer at the anchor's world position, scaled by movable.currentScale.
    /// </summary>
    private GameObject MakeEffect(GameObject position, string src, bool setParent = true)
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
		    Vector3 localScale = Vector3.one * scale;
		    effect.transform.SetParent(EffectLayer.currentLayer.transform);
		    effect.transform.position = position.transform.position;
		    effect.transform.localScale = localScale;
		    effect.transform.localRotation = Quaternion.identity;
	    }

	    // Rescales local z so that world z matches world x. Example: a lossyScale of (2, 2, 1)
	    // gives ratio 2, which doubles local z.
	    Vector3 parentScale = effect.transform.lossyScale;
	    Vector3 localScale2 = effect.transform.localScale;
	    float ratio = parentScale.x / parentScale.z;
	    localScale2.z = localScale2.z * ratio;
	    effect.transform.localScale = localScale2;
	    return effect;
    }

    private void MakeClawEffects(string src, bool setParent = true)
    {
	    if (animScript.claws.Length > 0)
	    {
		    foreach (GameObject claw in animScript.claws)
		    {
			    MakeEffect(claw, src, setParent);
		    }
	    }
    }

    /// <summary>
    /// Clears the chase target and heads for a roaming point from MapGraph.
    /// </summary>
    private void MakeMovement()
    {
	    moveTarget = null;
	    MapNode destination = MapGraph.instance.GetCreatureRoamingPoint();
	    model.MoveToNode(destination);
	    animScript.OnMove();
    }

    private void StopMovement()
    {
	    moveTarget = null;
	    movable.StopMoving();
	    animScript.OnStop();
    }

    /// <summary>
    /// Returns false while the motion delay runs and ticks the delay on each call.
    /// </summary>
    private bool IsMovable()
    {
	    if (motionDelayTimer.started)
	    {
		    motionDelayTimer.RunTimer();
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

    private Capsule GetSkillType()
    {
	    return animScript.GetSkillType();
    }

    private void AttackNext()
    {
	    animScript.OnAttackNext();
    }

    private void AttackLast()
    {
	    animScript.OnAttackLast();
    }

    /// <summary>
    /// If there is no destination or no move command to hook, the dash ends at once instead of
    /// running with no end.
    /// </summary>
    public void OnOrangeRunStart()
    {
	    _phase = Phase.SKILL_ORANGE;
	    orangeTargetNode = GetOrangeTargetNode();
	    if (orangeTargetNode != null)
	    {
		    model.MoveToNode(orangeTargetNode);
		    CreatureCommand cmd = model.GetCreatureCurrentCmd();
		    if (cmd != null)
		    {
			    cmd.SetEndCommand(OnOrangeArrive);
			    SpeedUp();
		    }
		    else
		    {
			    OnOrangeArrive();
		    }
	    }
	    else
	    {
		    OnOrangeArrive();
	    }
    }

    /// <summary>
    /// Clears the destination and removes the speed boost; the DELAY_ORANGE phase waits for
    /// OnSkillEnd.
    /// </summary>
    public void OnOrangeArrive()
    {
	    _phase = Phase.DELAY_ORANGE;
	    StopMovement();
	    AttackLast();
	    orangeTargetNode = null;
	    SpeedDown();
    }

    private void SpeedUp()
    {
	    if (speedUp)
	    {
		    return;
	    }
	    speedUp = true;
	    model.movementScale *= _movementScale_Orange;
    }

    private void SpeedDown()
    {
	    if (!speedUp)
	    {
		    return;
	    }
	    speedUp = false;
	    model.movementScale /= _movementScale_Orange;
    }

    /// <summary>
    /// Collects the end nodes of all horizontally reachable passages, sorts them with
    /// MapNode.CompareByX, and takes the last node when facing right and the first otherwise.
    /// </summary>
    private MapNode GetOrangeTargetNode()
    {
	    MapNode nodeResult = null;
	    List<PassageObjectModel> passagesHorizontal = new List<PassageObjectModel>(GetHorizontalPassages());
	    List<MapNode> totalNodes = new List<MapNode>();
	    foreach (PassageObjectModel passage in passagesHorizontal)
	    {
		    MapNode left = passage.GetLeft();
		    MapNode right = passage.GetRight();
		    if (left != null)
		    {
			    totalNodes.Add(left);
		    }
		    if (right != null)
		    {
			    totalNodes.Add(right);
		    }
	    }
	    if (totalNodes.Count > 0)
	    {
		    totalNodes.Sort(MapNode.CompareByX);
		    if (model.GetDirection() == UnitDirection.RIGHT)
		    {
			    nodeResult = totalNodes[totalNodes.Count - 1];
		    }
		    else
		    {
			    nodeResult = totalNodes[0];
		    }
	    }
	    return nodeResult;
    }

    /// <summary>
    /// Starts from the current passage, which is always included; the flood fill is skipped when
    /// that passage is one of the two TIPERERTH entrance passages.
    /// </summary>
    private List<PassageObjectModel> GetHorizontalPassages()
    {
	    List<PassageObjectModel> result = new List<PassageObjectModel>();
	    PassageObjectModel curPassage = movable.GetPassageCheckPrev();
	    if (curPassage != null)
	    {
		    result.Add(curPassage);
		    PassageObjectModel firstEntrance = SefiraManager.instance.GetSefira(SefiraEnum.TIPERERTH1).sefiraPassage;
		    PassageObjectModel secondEntrance = SefiraManager.instance.GetSefira(SefiraEnum.TIPERERTH2).sefiraPassage;
		    if (curPassage != firstEntrance && curPassage != secondEntrance)
		    {
			    ReadPassage(curPassage, ref result); // 재귀 호출
		    }
	    }
	    return result;
    }

    /// <summary>
    /// Depth-first fill over neighbouring passages; targets doubles as the visited set, and its
    /// Contains check stops loops between passages that link to each other.
    /// </summary>
    private void ReadPassage(PassageObjectModel passage, ref List<PassageObjectModel> targets)
    {
	    if (!CheckPassage(passage))
	    {
		    return;
	    }
	    List<PassageObjectModel> sidePassages = new List<PassageObjectModel>(GetSidePassages(passage));
	    foreach (PassageObjectModel sidePassage in sidePassages)
	    {
		    if (!CheckPassage(sidePassage))
		    {
			    continue;
		    }
		    if (!targets.Contains(sidePassage))
		    {
			    targets.Add(sidePassage);
			    ReadPassage(sidePassage, ref targets);
		    }
	    }
    }

    /// <summary>
    /// Finds passages attached to nodes one edge beyond either end of this passage, skipping
    /// inactive nodes, the passage itself, passages CheckPassage rejects and duplicates.
    /// </summary>
    private List<PassageObjectModel> GetSidePassages(PassageObjectModel passage)
    {
	    List<PassageObjectModel> result = new List<PassageObjectModel>();
	    List<MapNode> candidate = new List<MapNode>();
	    MapNode left = passage.GetLeft();
	    MapNode right = passage.GetRight();
	    candidate.Add(left);
	    candidate.Add(right);
	    foreach (MapNode node in candidate)
	    {
		    MapEdge[] edges = node.GetEdges();
		    foreach (MapEdge edge in edges)
		    {
			    if (edge == null)
			    {
				    continue;
			    }
			    MapNode nodeSide = edge.ConnectedNode(node);
			    if (nodeSide == null)
			    {
				    continue;
			    }
			    if (!nodeSide.activate)
			    {
				    continue;
			    }
			    PassageObjectModel passageSide = nodeSide.GetAttachedPassage();
			    if (passageSide == null)
			    {
				    continue;
			    }
			    if (passageSide == passage)
			    {
				    continue;
			    }
			    if (!CheckPassage(passageSide))
			    {
				    continue;
			    }
			    if (result.Contains(passageSide))
			    {
				    continue;
			    }
			    result.Add(passageSide);
		    }
	    }
	    return result;
    }

    /// <summary>
    /// Passages that are null, inactive, without a map object, vertical, isolated or one of the two
    /// TIPERERTH entrances are never part of the dash.
    /// </summary>
    private bool CheckPassage(PassageObjectModel passage)
    {
	    PassageObjectModel firstEntrance = SefiraManager.instance.GetSefira(SefiraEnum.TIPERERTH1).sefiraPassage;
	    PassageObjectModel secondEntrance = SefiraManager.instance.GetSefira(SefiraEnum.TIPERERTH2).sefiraPassage;
	    if (passage == null || !passage.isActivate || SefiraMapLayer.instance.GetPassageObject(passage) == null || passage.type == PassageType.VERTICAL || passage.IsIsolate() || passage == firstEntrance || passage == secondEntrance)
	    {
		    return false;
	    }
	    return true;
    }

    public void OnBlueAttackStart()
    {
	    _phase = Phase.SKILL_BLUE;
	    BlueAttackNext();
    }

    /// <summary>
    /// Strikes the next marked worker or, when none is left, switches to DELAY_BLUE and jumps to a
    /// random node, then faces the way it jumped; if x is unchanged, the facing stays as it was.
    /// </summary>
    private void BlueAttackNext()
    {
	    UnitModel target = GetNextTarget();
	    Vector3 beforePos = model.GetCurrentViewPosition();
	    if (target != null)
	    {
		    TeleportToTarget(target, Capsule.BLUE);
	    }
	    else
	    {
		    _phase = Phase.DELAY_BLUE;
		    TeleportToNode();
	    }
	    Vector3 afterPos = model.GetCurrentViewPosition();
	    if (afterPos.x > beforePos.x)
	    {
		    movable.SetDirection(UnitDirection.RIGHT);
	    }
	    else if (afterPos.x < beforePos.x)
	    {
		    movable.SetDirection(UnitDirection.LEFT);
	    }
    }

    public void OnBlueAttackEnd()
    {
	    blueAttackTimer.StartTimer(blueAttackTime);
    }

    public void OnUltimateAttackStart()
    {
	    _phase = Phase.SKILL_ALL;
	    UltiAttackNext();
    }

    /// <summary>
    /// Like the blue hop but with no delay phase, so the chain keeps jumping until the animation
    /// ends it. The start and end points are lifted 0.5 and passed to a collider prefab that
    /// damages units along the path through OnUltimateCollide.
    /// </summary>
    private void UltiAttackNext()
    {
	    UnitModel target = GetNextTarget();
	    Vector3 beforePos = model.GetCurrentViewPosition();
	    beforePos.y = beforePos.y + 0.5f;
	    if (target != null)
	    {
		    TeleportToTarget(target, Capsule.ALL);
	    }
	    else
	    {
		    TeleportToNode();
	    }
	    Vector3 afterPos = model.GetCurrentViewPosition();
	    afterPos.y = afterPos.y + 0.5f;
	    if (afterPos.x > beforePos.x)
	    {
		    movable.SetDirection(UnitDirection.RIGHT);
	    }
	    else if (afterPos.x < beforePos.x)
	    {
		    movable.SetDirection(UnitDirection.LEFT);
	    }
	    GameObject collider = Prefab.LoadPrefab(_colliderSrc);
	    FixerClawUltimateScript script = collider.GetComponent<FixerClawUltimateScript>();
	    if (script)
	    {
		    script.Init(this, beforePos, afterPos);
	    }
	    collider.transform.SetParent(EffectLayer.currentLayer.transform);
    }

    public void OnUltimateAttackEnd()
    {
	    ultiAttackTimer.StartTimer(ultiAttackTime);
    }

    /// <summary>
    /// Starts the ultimate cooldown, resets groggy progress and goes straight into the heal cast.
    /// </summary>
    public void OnUltimateSkillEnd()
    {
	    ultiCapsuleCoolTimer.StartTimer(ultiCapsuleCoolTime);
	    accumulatedDmg_groggy = 0f;
	    OnStartHealing();
	    ClearSkillTargets();
	    damagedUnits.Clear();
    }

    /// <summary>
    /// Plays the last step, moves onto a random node if one exists, otherwise stays in place, and
    /// then plays the next step.
    /// </summary>
    private void TeleportToNode()
    {
	    AttackLast();
	    MapNode node = GetTargetNode();
	    if (node != null)
	    {
		    model.SetCurrentNode(node);
	    }
	    AttackNext();
    }

    private void TeleportToTarget(UnitModel target, Capsule capsule)
    {
	    // A target that became invalid or lost its mark is skipped by jumping to a node instead;
	    // for blue this also ends the chain in DELAY_BLUE.
	    if (!CheckTargetCondition(target) || !target.HasUnitBuf(UnitBufType.FIXERCLAW_TARGET))
	    {
		    if (capsule == Capsule.BLUE)
		    {
			    _phase = Phase.DELAY_BLUE;
		    }
		    TeleportToNode();
	    }
	    else
	    {
		    MovableObjectNode targetNode = target.GetMovableNode();
		    DamageInfo dmg = capsule == Capsule.ALL ? ultiDmg : blueDmg;
		    // Lands on the target's node, or on its edge while it is between nodes, and deals
		    // damage only in those two cases.
		    if (targetNode.currentNode != null)
		    {
			    movable.SetCurrentNode(targetNode.currentNode);
			    GiveDamage(target, dmg);
		    }
		    else if (targetNode.currentEdge != null)
		    {
			    movable.SetCurrentEdge(targetNode);
			    GiveDamage(target, dmg);
		    }
		    AttackNext();
	    }
	    // The target is unmarked and dropped whether it was struck or skipped, so each one is
	    // visited once.
	    if (skillTargets.Contains(target))
	    {
		    ClearSkillTarget(target);
		    skillTargets.Remove(target);
	    }
    }

    private void GiveDamage(UnitModel target, DamageInfo dmg)
    {
	    target.TakeDamage((UnitModel) model, dmg);
	    DamageParticleEffect effect = DamageParticleEffect.Invoker(target, dmg.type, (UnitModel) model);
    }

    /// <summary>
    /// Keeps only valid, still-marked targets and picks one at random from the best non-empty tier;
    /// returns null when none remain.
    /// </summary>
    private UnitModel GetNextTarget()
    {
	    UnitModel result = null;
	    List<UnitModel> targetSefira = new List<UnitModel>();
	    List<UnitModel> targetPassage = new List<UnitModel>();
	    List<UnitModel> targetNode = new List<UnitModel>();
	    if (skillTargets.Count > 0)
	    {
		    foreach (UnitModel target in skillTargets)
		    {
			    if (CheckTargetCondition(target))
			    {
				    if (target.HasUnitBuf(UnitBufType.FIXERCLAW_TARGET))
				    {
					    MovableObjectNode movable = target.GetMovableNode();
					    if (movable.GetCurrentStandingSefira() != this.movable.GetCurrentStandingSefira())
					    {
						    targetSefira.Add(target);
					    }
					    else if (movable.currentPassage != this.movable.currentPassage)
					    {
						    targetPassage.Add(target);
					    }
					    else
					    {
						    targetNode.Add(target);
					    }
				    }
			    }
		    }
	    }
	    // 1순위: 다른 세피라에 있는 타겟
	    // 2순위: 같은 세피라, 다른 지역에 있는 타겟
	    // 3순위: 같은 세피라, 같은 지역에 있는 타겟
	    if (targetSefira.Count > 0)
	    {
		    result = targetSefira[UnityEngine.Random.Range(0, targetSefira.Count)];
	    }
	    else if (targetPassage.Count > 0)
	    {
		    result = targetPassage[UnityEngine.Random.Range(0, targetPassage.Count)];
	    }
	    else if (targetNode.Count > 0)
	    {
		    result = targetNode[UnityEngine.Random.Range(0, targetNode.Count)];
	    }
	    return result;
    }

    /// <summary>
    /// Draws up to 8 workers for blue or 6 for the ultimate at random, without repeats, and marks
    /// each one; any other capsule gives 0 and returns false. Example: 3 valid workers for blue
    /// give 3 targets and true.
    /// </summary>
    private bool GetSkillTargets(Capsule capsule)
    {
	    ClearSkillTargets();
	    damagedUnits.Clear();
	    List<UnitModel> totalList = new List<UnitModel>(GetAvailableTargets());
	    List<UnitModel> resultList = new List<UnitModel>();
	    int max = 0;
	    if (capsule == Capsule.BLUE)
	    {
		    max = _blueAtkMax;
	    }
	    else if (capsule == Capsule.ALL)
	    {
		    max = _ultiAtkMax;
	    }
	    // Each pick leaves totalList, so the loop ends when the cap is reached or the candidates
	    // run out.
	    while (max > 0 && totalList.Count > 0)
	    {
		    UnitModel target = totalList[UnityEngine.Random.Range(0, totalList.Count)];
		    totalList.Remove(target);
		    if (resultList.Contains(target))
		    {
			    continue;
		    }
		    if (!CheckTargetCondition(target))
		    {
			    continue;
		    }
		    if (!target.HasUnitBuf(UnitBufType.FIXERCLAW_TARGET))
		    {
			    target.AddUnitBuf(new FixerClawTargetBuf());
		    }
		    resultList.Add(target);
		    max--;
	    }
	    skillTargets = resultList;
	    return skillTargets.Count > 0;
    }

    /// <summary>
    /// Living, attack-targetable workers; agents must also be activated and have no currentSkill.
    /// </summary>
    private List<UnitModel> GetAvailableTargets()
    {
	    List<UnitModel> result = new List<UnitModel>();
	    foreach (WorkerModel worker in WorkerManager.instance.GetWorkerList())
	    {
		    AgentModel agent = worker as AgentModel;
		    if (worker.IsDead())
		    {
			    continue;
		    }
		    if (!worker.IsAttackTargetable())
		    {
			    continue;
		    }
		    // 사용 불가능한 상태의 에이전트 제외
		    if (agent != null)
		    {
			    if (!agent.activated)
			    {
				    continue;
			    }
			    if (agent.currentSkill != null)
			    {
				    continue;
			    }
		    }
		    result.Add(worker);
	    }
	    return result;
    }

    /// <summary>
    /// Besides being alive, targetable, a worker and without a current skill, the target must stand
    /// on a node or edge and not in an isolated, vertical, NONE or ISOLATEROOM passage.
    /// </summary>
    private bool CheckTargetCondition(UnitModel target)
    {
	    AgentModel agent = target as AgentModel;
	    if (target == null)
	    {
		    return false;
	    }
	    if (!target.IsAttackTargetable())
	    {
		    return false;
	    }
	    if (target.hp <= 0)
	    {
		    return false;
	    }
	    if (!(target is WorkerModel))
	    {
		    return false;
	    }
	    if (agent != null && agent.currentSkill != null)
	    {
		    return false;
	    }
	    MovableObjectNode node = target.GetMovableNode();
	    if (node == null)
	    {
		    return false;
	    }
	    if (node.currentNode == null && node.currentEdge == null)
	    {
		    return false;
	    }
	    if (node.currentPassage != null)
	    {
		    if (node.currentPassage.IsIsolate())
		    {
			    return false;
		    }
		    if (node.currentPassage.type == PassageType.VERTICAL)
		    {
			    return false;
		    }
		    if (node.currentPassage.type == PassageType.NONE)
		    {
			    return false;
		    }
		    if (node.currentPassage.type == PassageType.ISOLATEROOM)
		    {
			    return false;
		    }
	    }
	    return true;
    }

    /// <summary>
    /// Returns null when no passage qualifies, which leaves TeleportToNode in place.
    /// </summary>
    private MapNode GetTargetNode()
    {
	    MapNode result = null;
	    List<MapNode> candidates = new List<MapNode>(GetTargetNodes());
	    if (candidates.Count > 0)
	    {
		    result = candidates[UnityEngine.Random.Range(0, candidates.Count)];
	    }
	    return result;
    }

    /// <summary>
    /// Gathers nodes of usable passages in opened areas, excluding the current passage and HUBSHORT
    /// objects; nodes outside the current area are preferred, and the current area's nodes are used
    /// only when no others exist.
    /// </summary>
    private List<MapNode> GetTargetNodes()
    {
	    List<MapNode> others = new List<MapNode>();
	    List<MapNode> sefiraList = new List<MapNode>();
	    Sefira[] sefiraOpened = PlayerModel.instance.GetOpenedAreaList();
	    foreach (Sefira sefira in sefiraOpened)
	    {
		    List<PassageObjectModel> passageList = new List<PassageObjectModel>();
		    List<PassageObjectModel> totalPassageList = new List<PassageObjectModel>(sefira.passageList);
		    foreach (PassageObjectModel passage in totalPassageList)
		    {
			    if (!passage.isActivate)
			    {
				    continue;
			    }
			    if (passage.IsIsolate())
			    {
				    continue;
			    }
			    if (passage == currentPassage)
			    {
				    continue;
			    }
			    if (passage.GetPassageType() == PassageType.VERTICAL)
			    {
				    continue;
			    }
			    if (passage.GetPassageType() == PassageType.NONE)
			    {
				    continue;
			    }
			    if (passage.GetPassageType() == PassageType.ISOLATEROOM)
			    {
				    continue;
			    }
			    if (SefiraMapLayer.instance.GetPassageObject(passage) == null)
			    {
				    continue;
			    }
			    if (SefiraMapLayer.instance.GetPassageObject(passage).type == SpaceObjectType.HUBSHORT)
			    {
				    continue;
			    }
			    passageList.Add(passage);
		    }
		    while (passageList.Count > 0)
		    {
			    PassageObjectModel finalPassage = passageList[UnityEngine.Random.Range(0, passageList.Count)];
			    passageList.Remove(finalPassage);
			    MapNode[] nodes = finalPassage.GetNodeList();
			    int length = nodes.Length;
			    if (length <= 0)
			    {
				    continue;
			    }
			    else if (sefira == movable.GetCurrentStandingSefira())
			    {
				    sefiraList.AddRange(nodes);
			    }
			    else
			    {
				    others.AddRange(nodes);
			    }
		    }
	    }
	    if (others.Count <= 0)
	    {
		    others = sefiraList;
	    }
	    return others;
    }

    /// <summary>
    /// Only the nearest unit within 3.5 takes the normal hit.
    /// </summary>
    public void OnAttackDamageTimeCalled()
    {
	    UnitModel target = GetNearest(_atkDmgRange, true);
	    if (target != null)
	    {
		    GiveDamage(target, atkDmg);
	    }
    }

    /// <summary>
    /// Every unit in range takes the hit; the blood effect appears on each claw only on the second
    /// hit and only if something was struck.
    /// </summary>
    public void OnStrongAttack(bool isFirst)
    {
	    List<UnitModel> targets = new List<UnitModel>(GetTargets(_atkDmgRange, true));
	    if (targets.Count > 0)
	    {
		    foreach (UnitModel target in targets)
		    {
			    DamageInfo dmg = isFirst ? strFirstDmg : strSecondDmg;
			    GiveDamage(target, dmg);
		    }
		    if (!isFirst)
		    {
			    MakeClawEffects(_strongBloodEffectSrc, false);
		    }
	    }
    }

    /// <summary>
    /// Damages the unit only if its movable node counts as hostile; returning true reports that a
    /// hit landed.
    /// </summary>
    public bool OnUltimateCollide(UnitModel target)
    {
	    if (target == null)
	    {
		    return false;
	    }
	    MovableObjectNode movable = target.GetMovableNode();
	    if (movable == null)
	    {
		    return false;
	    }
	    if (IsHostile(movable))
	    {
		    GiveDamage(target, ultiMoveDmg);
		    return true;
	    }
	    return false;
    }

    /// <summary>
    /// Removes every mark before emptying the list, so no worker keeps a FixerClawTargetBuf after a
    /// skill ends.
    /// </summary>
    private void ClearSkillTargets()
    {
	    foreach (UnitModel target in skillTargets)
	    {
		    ClearSkillTarget(target);
	    }
	    skillTargets.Clear();
    }

    private void ClearSkillTarget(UnitModel target)
    {
	    if (target == null)
	    {
		    return;
	    }
	    FixerClawTargetBuf claw = target.GetUnitBufByType(UnitBufType.FIXERCLAW_TARGET) as FixerClawTargetBuf;
	    if (claw != null)
	    {
		    target.RemoveUnitBuf(claw);
	    }
    }
}
