/*
 * Runs a creature whose behaviour switches between three camps: a calm HERO state, a HYSTERIC
 * state and a hostile VILLAIN state. While contained, work results, worker deaths and
 * overload-level notices move its qliphoth counter. A dropping counter sends it hysteric, a raised
 * one sends it back to hero, and an emergency can send it out as a hero that hunts escaped
 * creatures. Once out, UniqueEscape dispatches each tick to a per-camp update. IsMovable advances
 * the shared timers, and animation callbacks (OnSkillEnd, OnGroggyEnd, OnEndTransformToVillain and
 * others) move it to the next step. A timer is only started from one of these paths and is read
 * through its started flag on later ticks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MagicalGirl : CreatureBase, IObserver
{
    /// <summary>
    /// Pause after an attack, a normal skill or the end of groggy, in seconds; MotionDelay picks
    /// the hero or villain range by camp.
    /// </summary>
    const float _motionDelayMin_Hero    = 0.4f;
    const float _motionDelayMax_Hero    = 0.6f;
    const float _motionDelayMin_Villain = 0.8f;
    const float _motionDelayMax_Villain = 1.2f;
    /// <summary>
    /// Each read of these static properties draws a fresh value, because Unity's float Random.Range
    /// includes both ends; two reads in one tick can therefore differ.
    /// </summary>
    static float motionDelay_Hero    { get { return UnityEngine.Random.Range(_motionDelayMin_Hero, _motionDelayMax_Hero); } }
    static float motionDelay_Villain { get { return UnityEngine.Random.Range(_motionDelayMin_Villain, _motionDelayMax_Villain); } }

    /// <summary>
    /// Length of the groggy state that follows a special skill, chosen by camp in GroggyStart.
    /// </summary>
    const float _groggyMin_Hero    = 5.0f;
    const float _groggyMax_Hero    = 8.0f;
    const float _groggyMin_Villain = 5.0f;
    const float _groggyMax_Villain = 7.0f;
    static float groggy_Hero    { get { return UnityEngine.Random.Range(_groggyMin_Hero, _groggyMax_Hero); } }
    static float groggy_Villain { get { return UnityEngine.Random.Range(_groggyMin_Villain, _groggyMax_Villain); } }


    /// <summary>
    /// Time the hysteric state lasts before FixedUpdate_Hysteric turns it into a villain.
    /// </summary>
    const float _hystericTimeMin = 25.0f;
    const float _hystericTimeMax = 30.0f;
    static float hystericTime { get { return UnityEngine.Random.Range(_hystericTimeMin, _hystericTimeMax); } }


    /// <summary>
    /// Interval between idle speech attempts, restarted every time it runs out, whether or not a
    /// line is actually shown.
    /// </summary>
    const float _speechTimeMin = 8.0f;
    const float _speechTimeMax = 20.0f;
    static float speechTime { get { return UnityEngine.Random.Range(_speechTimeMin, _speechTimeMax); } }


    /// <summary>
    /// Interval between hero teleports to a random escaped creature while roaming.
    /// </summary>
    const float _teleportTimeMin = 10.0f;
    const float _teleportTimeMax = 15.0f;
    static float teleportTime { get { return UnityEngine.Random.Range(_teleportTimeMin, _teleportTimeMax); } }


    /// <summary>
    /// The Init values are used once in BeAHero, so the first normal skill comes later than the
    /// ones after it. The plain values are restarted in OnSkillEnd after each normal skill.
    /// </summary>
    const float _skillCoolTimeMin_Hero_Normal     = 8.0f;
    const float _skillCoolTimeMax_Hero_Normal     = 12.0f;
    const float _skillInitCoolTimeMin_Hero_Normal = 12.0f;
    const float _skillInitCoolTimeMax_Hero_Normal = 16.0f;
    static float skillCoolTime_Hero_Normal     { get { return UnityEngine.Random.Range(_skillCoolTimeMin_Hero_Normal, _skillCoolTimeMax_Hero_Normal); } }
    static float skillInitCoolTime_Hero_Normal { get { return UnityEngine.Random.Range(_skillInitCoolTimeMin_Hero_Normal, _skillInitCoolTimeMax_Hero_Normal); } }

    /// <summary>
    /// The special skill is chosen first whenever its cooldown is not running, so these values set
    /// how often the hero uses it.
    /// </summary>
    const float _skillCoolTimeMin_Hero_Special     = 20.0f;
    const float _skillCoolTimeMax_Hero_Special     = 25.0f;
    const float _skillInitCoolTimeMin_Hero_Special = 30.0f;
    const float _skillInitCoolTimeMax_Hero_Special = 35.0f;
    static float skillCoolTime_Hero_Special     { get { return UnityEngine.Random.Range(_skillCoolTimeMin_Hero_Special, _skillCoolTimeMax_Hero_Special); } }
    static float skillInitCoolTime_Hero_Special { get { return UnityEngine.Random.Range(_skillInitCoolTimeMin_Hero_Special, _skillInitCoolTimeMax_Hero_Special); } }

    /// <summary>
    /// Laser duration, started when the laser actually fires (OnShootLaser_Hero /
    /// OnShootLaser_Villain); when it runs out, ShootingEnd stops the laser.
    /// </summary>
    const float _skillRemainTimeMin_Hero    = 9.8f;
    const float _skillRemainTimeMax_Hero    = 10.0f;
    const float _skillRemainTimeMin_Villain = 9.8f;
    const float _skillRemainTimeMax_Villain = 10.0f;
    static float skillRemainTime_Hero    { get { return UnityEngine.Random.Range(_skillRemainTimeMin_Hero, _skillRemainTimeMax_Hero); } }
    static float skillRemainTime_Villain { get { return UnityEngine.Random.Range(_skillRemainTimeMin_Villain, _skillRemainTimeMax_Villain); } }

    /// <summary>
    /// Wind-up before the villain laser, started together with the special skill; when it expires,
    /// IsMovable calls OnCastingEnd.
    /// </summary>
    const float _skillCastTimeMin_Villain = 3.0f;
    const float _skillCastTimeMax_Villain = 5.0f;
    static float skillCastTime_Villain { get { return UnityEngine.Random.Range(_skillCastTimeMin_Villain, _skillCastTimeMax_Villain); } }

    /// <summary>
    /// Villain gap between special attacks; only the Init range is used, both on becoming a villain
    /// and after each special.
    /// </summary>
    const float _attackCoolTimeMin_Villain     = 5.0f;
    const float _attackCoolTimeMax_Villain     = 7.0f;
    const float _attackInitCoolTimeMin_Villain = 10.0f;
    const float _attackInitCoolTimeMax_Villain = 14.0f;
    static float attackCoolTime_Villain     { get { return UnityEngine.Random.Range(_attackCoolTimeMin_Villain, _attackCoolTimeMax_Villain); } }
    static float attackInitCoolTime_Villain { get { return UnityEngine.Random.Range(_attackInitCoolTimeMin_Villain, _attackInitCoolTimeMax_Villain); } }


    /// <summary>
    /// Passes the bounds to DamageInfo rather than rolling here, so any random pick happens inside
    /// DamageInfo.
    /// </summary>
    const int _attackDmgMin_Hero = 13;
    const int _attackDmgMax_Hero = 16;
    const RwbpType _attackDmgType = RwbpType.B;
    public static DamageInfo AttackDamage_Hero {
        get {
            return new DamageInfo(_attackDmgType, _attackDmgMin_Hero, _attackDmgMax_Hero);
        }
    }

    /// <summary>
    /// Heal values for a hero attack; exposed publicly and not read in this class.
    /// </summary>
    const float _attackHealMin_Hp = 13.0f;
    const float _attackHealMax_Hp = 15.0f;
    public static float AttackHeal_Hp { get { return UnityEngine.Random.Range(_attackHealMin_Hp, _attackHealMax_Hp); } }
    const float _attackHealMin_Mp = 13.0f;
    const float _attackHealMax_Mp = 15.0f;
    public static float AttackHeal_Mp { get { return UnityEngine.Random.Range(_attackHealMin_Mp, _attackHealMax_Mp); } }


    /// <summary>
    /// Bang damage is applied to each hostile unit caught by OnBang; the getter builds a new
    /// DamageInfo on every read.
    /// </summary>
    const int _bangDmgMin_Hero = 80;
    const int _bangDmgMax_Hero = 121;
    const RwbpType _bangDmgType = RwbpType.B;
    static DamageInfo BangDamage_Hero {
        get {
            return new DamageInfo(_bangDmgType, _bangDmgMin_Hero, _bangDmgMax_Hero);
        }
    }

    /// <summary>
    /// Amount restored to each worker in view and in range when the bang goes off.
    /// </summary>
    const float _bangHealMin_Hp = 40.0f;
    const float _bangHealMax_Hp = 60.0f;
    static float BangHeal_Hp { get { return UnityEngine.Random.Range(_bangHealMin_Hp, _bangHealMax_Hp); } }
    const float _bangHealMin_Mp = 40.0f;
    const float _bangHealMax_Mp = 60.0f;
    static float BangHeal_Mp { get { return UnityEngine.Random.Range(_bangHealMin_Mp, _bangHealMax_Mp); } }


    /// <summary>
    /// These properties use the integer Random.Range, whose upper bound is exclusive. The first
    /// phase therefore yields 12 to 14 and the second 15 to 17.
    /// </summary>
    const int _laserDmgMin_Hero_1st = 12;
    const int _laserDmgMax_Hero_1st = 15;
    const int _laserDmgMin_Hero_2nd = 15;
    const int _laserDmgMax_Hero_2nd = 18;
    const RwbpType _laserDmgType = RwbpType.B;
    public static int LaserDamage_Hero_1st { get { return UnityEngine.Random.Range(_laserDmgMin_Hero_1st, _laserDmgMax_Hero_1st); } }
    public static int LaserDamage_Hero_2nd { get { return UnityEngine.Random.Range(_laserDmgMin_Hero_2nd, _laserDmgMax_Hero_2nd); } }

    /// <summary>
    /// Per-hit heal for workers touched by the hero laser, handed out through GetLaserHealHp_Hero
    /// and GetLaserHealMP_Hero.
    /// </summary>
    const float _laserHealMin_Hp = 4.5f;
    const float _laserHealMax_Hp = 5.0f;
    public static float LaserHeal_Hp { get { return UnityEngine.Random.Range(_laserHealMin_Hp, _laserHealMax_Hp); } }
    const float _laserHealMin_Mp = 7.0f;
    const float _laserHealMax_Mp = 8.0f;
    public static float LaserHeal_Mp { get { return UnityEngine.Random.Range(_laserHealMin_Mp, _laserHealMax_Mp); } }


    /// <summary>
    /// Damage dealt to every hostile unit within _villainTeleportDmgRange after a teleport onto a
    /// unit.
    /// </summary>
    const int _teleportDmgMin_Villain = 20;
    const int _teleportDmgMax_Villain = 26;
    const RwbpType _teleportDmgType = RwbpType.B;
    static DamageInfo TeleportDamage_Villain {
        get {
            return new DamageInfo(_teleportDmgType, _teleportDmgMin_Villain, _teleportDmgMax_Villain);
        }
    }

    /// <summary>
    /// The laser phase in GetAttackDamage_Villain picks which of these is used. Because the integer
    /// upper bound is exclusive, the phases yield 4 to 5, 6 to 7 and 8 to 9.
    /// </summary>
    const int _attackDmgMin_Villain_1st = 4;
    const int _attackDmgMax_Villain_1st = 6;
    const int _attackDmgMin_Villain_2nd = 6;
    const int _attackDmgMax_Villain_2nd = 8;
    const int _attackDmgMin_Villain_3rd = 8;
    const int _attackDmgMax_Villain_3rd = 10;
    const RwbpType _attackDmgType_Villain = RwbpType.B;
    static int attackDmg_Villain_1st { get { return UnityEngine.Random.Range(_attackDmgMin_Villain_1st, _attackDmgMax_Villain_1st); } }
    static int attackDmg_Villain_2nd { get { return UnityEngine.Random.Range(_attackDmgMin_Villain_2nd, _attackDmgMax_Villain_2nd); } }
    static int attackDmg_Villain_3rd { get { return UnityEngine.Random.Range(_attackDmgMin_Villain_3rd, _attackDmgMax_Villain_3rd); } }

    const float _attackHealMin_Villain = 5.0f;
    const float _attackHealMax_Villain = 8.0f;
    public static float AttackHeal_Villain { get { return UnityEngine.Random.Range(_attackHealMin_Villain, _attackHealMax_Villain); } }


    /// <summary>
    /// Time between the hero laser's first and second phases.
    /// </summary>
    const float _laserPatternTimeMin_Hero = 4.5f;
    const float _laserPatternTimeMax_Hero = 5.5f;
    static float laserPatternTime_Hero { get { return UnityEngine.Random.Range(_laserPatternTimeMin_Hero, _laserPatternTimeMax_Hero); } }

    /// <summary>
    /// The villain laser moves FIRST to SECOND after the 1st interval and SECOND to THIRD after the
    /// 2nd.
    /// </summary>
    const float _laserPatternTimeMin_Villain_1st = 3.0f;
    const float _laserPatternTimeMax_Villain_1st = 3.5f;
    const float _laserPatternTimeMin_Villain_2nd = 3.45f;
    const float _laserPatternTimeMax_Villain_2nd = 3.5f;
    static float laserPatternTime_Villain_1st { get { return UnityEngine.Random.Range(_laserPatternTimeMin_Villain_1st, _laserPatternTimeMax_Villain_1st); } }
    static float laserPatternTime_Villain_2nd { get { return UnityEngine.Random.Range(_laserPatternTimeMin_Villain_2nd, _laserPatternTimeMax_Villain_2nd); } }


    const int _qliphothMax = 2;

    /// <summary>
    /// If fewer workers than this die between two overload-level changes, the counter drops by one;
    /// three or more deaths leave it unchanged.
    /// </summary>
    const int _subQliphothCondition_WorkerDie = 3;

    /// <summary>
    /// Returned as the work-probability bonus while the counter sits at 1.
    /// </summary>
    const int _reducedWorkProbInHysteric = -20;

    /// <summary>
    /// The distances below are in the scaled units produced by GetDistance, not raw view
    /// coordinates.
    /// </summary>
    const float _villainTeleportDmgRange = 4.0f;

    /// <summary>
    /// The normal skill needs a target within 10. The bang's damage and heal reach 15.
    /// </summary>
    const float _heroSkillRange = 10.0f;
    const float _heroSkillDmgRange = 15.0f;

    /// <summary>
    /// A hero turns hysteric once workers who died during this hero phase reach this share of the
    /// workers alive when it began.
    /// </summary>
    const float _hystericConditionInHero = 0.2f;
    const float _workProbInHysteric = 0.2f;

    /// <summary>
    /// A release at counter 1 raises the counter back if successes divided by max cubes reach this
    /// ratio.
    /// </summary>
    const float _overComeHystericCondition = 0.7f;

    /// <summary>
    /// HERO doubles as the calm contained state, so a non-escaped creature in HERO is simply
    /// waiting in its room.
    /// </summary>
    public enum Camp
    {
        HERO,
        HYSTERIC,
        VILLAIN,
        /// <summary>
        /// Hero is an alias with the same value as HERO, so the two compare equal in every switch
        /// and test.
        /// </summary>
        Hero = HERO
    }

    /// <summary>
    /// Resolved lazily from Unit.animTarget and cached; it stays null if the target is not a
    /// MagicalGirlAnim.
    /// </summary>
    public MagicalGirlAnim animScript
    {
        get
        {
            if (_animScript == null)
                _animScript = Unit.animTarget as MagicalGirlAnim;
            return _animScript;
        }
    }

    /// <summary>
    /// The numeric order of these keys indexes speechParam and speechNum, so a key added here needs
    /// matching entries at the same position in both arrays.
    /// </summary>
    public enum SpeechKey
    {
        DEFAULT_HERO,
        DEFAULT_HYSTERIC,

        HERO_APPEAR,

        MEETING_TETH,
        MEETING_HE,
        MEETING_WAW,
        MEETING_ALEPH,
        MEETING_GREED,
        MEETING_DESPAIR,

        DEAD,

        SUPPRESS,
        SUPPRESS_GREED,
        SUPPRESS_DESPAIR,

        BE_HYSTERIC,

        HERO_ATTACK,
        HERO_SKILL_1,
        HERO_SKILL_2_0,
        HERO_SKILL_2_1,
        HERO_SKILL_2_2,
        HERO_SKILL_2_3,
        HERO_SKILL_2_4,
        HERO_SKILL_2_5
    }

    /// <summary>
    /// Prefix of the creature-parameter key for each SpeechKey; ShowSpeech appends a random index
    /// to it.
    /// </summary>
    static string[] speechParam =
    {
        "Default_Hero_",
        "Default_Hysteric_",

        "Hero_Appear_",

        "Meeting_Teth_",
        "Meeting_He_",
        "Meeting_Waw_",
        "Meeting_Aleph_",
        "Meeting_Greed_",
        "Meeting_Despair_",

        "Dead_",

        "Suppress_",
        "Suppress_Greed_",
        "Suppress_Despair_",

        "Be_Hysteric_",

        "Hero_Attack_",

        "Hero_Skill_1_",
        "Hero_Skill_2_0_",
        "Hero_Skill_2_1_",
        "Hero_Skill_2_2_",
        "Hero_Skill_2_3_",
        "Hero_Skill_2_4_",
        "Hero_Skill_2_5_"
    };

    /// <summary>
    /// Number of variants for each SpeechKey. For example, DEFAULT_HERO has 6, so ShowSpeech looks
    /// up "Default_Hero_0" to "Default_Hero_5".
    /// </summary>
    static int[] speechNum =
    {
        6,
        8,
        2,
        3,
        2,
        2,
        3,
        1,
        1,
        1,
        2,
        1,
        1,
        6,
        2,
        2,
        1,
        1,
        1,
        1,
        1,
        1
    };

    /// <summary>
    /// Step of the current laser. It is reset to FIRST by SkillStart, advanced in IsMovable, and
    /// read by the damage getters.
    /// </summary>
    enum LaserPhase
    {
        FIRST,
        SECOND,
        THIRD
    }

    Camp _camp = Camp.HERO;

    LaserPhase _laserPhase = LaserPhase.FIRST;

    /// <summary>
    /// Set when the creature turns into a hero, so it helps at most once per overload level;
    /// cleared by OnOverLoadLevelChanged and by OnStageStart.
    /// </summary>
    bool _helped = false;

    /// <summary>
    /// True from the start of the villain transformation until OnEndTransformToVillain. While set,
    /// work, the work window and hysteric damage are all refused.
    /// </summary>
    bool _isTransforming = false;
    /// <summary>
    /// Set by OnWorkerDie; the hero turns hysteric on its next movable tick rather than mid-action.
    /// </summary>
    bool _gonnaBeHysteric = false;
    /// <summary>
    /// Number of damage-triggered villain teleports so far; each one lowers the health threshold
    /// for the next in OnTakeDamage.
    /// </summary>
    int teleportCnt = 0;

    /// <summary>
    /// The timers are only ever advanced through RunTimer in the update paths. The code uses
    /// started becoming false to mean a timer has run out.
    /// </summary>
    Timer motionDelayTimer = new Timer();

    Timer groggyTimer = new Timer();

    Timer hystericTimer = new Timer();

    Timer speechTimer = new Timer();

    Timer teleportTimer = new Timer();

    /// <summary>
    /// These two cooldowns are advanced only on ticks where IsMovable is false, in
    /// FixedUpdate_Hero.
    /// </summary>
    Timer skillCoolTimer_Hero_Normal  = new Timer();
    Timer skillCoolTimer_Hero_Special = new Timer();
    Timer skillRemainTimer_Hero       = new Timer();

    Timer skillRemainTimer_Villain = new Timer();
    Timer skillCastTimer_Villain = new Timer();

    Timer attackCoolTimer_Villain = new Timer();

    /// <summary>
    /// Shared by the hero and villain lasers; the two are never active at once because only one
    /// camp runs at a time.
    /// </summary>
    Timer laserPatternTimer = new Timer();

    /// <summary>
    /// Snapshot of living workers taken in BeAHero. Before that, int.MaxValue keeps the death ratio
    /// in OnWorkerDie at effectively zero.
    /// </summary>
    int aliveWorkers = int.MaxValue;

    /// <summary>
    /// Distinct workers who died since the last overload-level change; OnOverLoadLevelChanged
    /// compares its size with _subQliphothCondition_WorkerDie.
    /// </summary>
    List<WorkerModel> deadInThisLevel = new List<WorkerModel>();

    /// <summary>
    /// Distinct workers who died while the creature was escaped as a hero; cleared at the start of
    /// each hero phase.
    /// </summary>
    List<WorkerModel> deadInHero = new List<WorkerModel>();

    /// <summary>
    /// Units already greeted, so CheckMeetingCreature speaks about each unit only once; replaced
    /// with a new list on every ParamInit.
    /// </summary>
    List<UnitModel> encountered = new List<UnitModel>();

    /// <summary>
    /// Worker picked by CheckChu; Chu later restores it if it is still alive.
    /// </summary>
    AgentModel healTarget = null;

    MagicalGirlAnim _animScript = null;

    /// <summary>
    /// Puts the creature back in calm HERO state with fresh per-escape state. It does not touch
    /// _helped or the death lists, so those survive a return to the room within the same stage.
    /// </summary>
    public override void ParamInit()
    {
        base.ParamInit();

        _camp = Camp.HERO;

        _laserPhase = LaserPhase.FIRST;

        ResetQliphothCounter();

        healTarget = null;

        aliveWorkers = int.MaxValue;

        _isTransforming = false;
        _gonnaBeHysteric = false;
        teleportCnt = 0;

        encountered = new List<UnitModel>();

        // Needs animScript to resolve, so the view must already be set up; OnViewInit calls
        // SetScript before this.
        animScript.Init();

        // Starts the first idle-speech interval; OnFixedUpdate restarts it each time it runs out.
        speechTimer.StartTimer(speechTime);
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript.SetScript(this);
        ParamInit();
    }

    /// <summary>
    /// Resets everything once per stage, then subscribes to overload and death notices; OnStageEnd
    /// removes the subscription.
    /// </summary>
    public override void OnStageStart()
    {
        base.OnStageStart();
        ParamInit();

        _helped = false;
        deadInThisLevel = new List<WorkerModel>();
        deadInHero      = new List<WorkerModel>();

        SetObserver(true);
    }

    public override void OnStageRelease()
    {
        base.OnStageRelease();
    }

    public override void OnStageEnd()
    {
        base.OnStageEnd();

        SetObserver(false);
    }

    /// <summary>
    /// A defeated hero shows its death line. A defeated villain gets suppressReturnTimer set before
    /// the base handling.
    /// </summary>
    public override bool OnAfterSuppressed()
    {
        if(_camp == Camp.HERO)
        {
            ShowSpeech(SpeechKey.DEAD);
        }
        else if(_camp == Camp.VILLAIN)
        {
            model.suppressReturnTimer = -10;
        }
        return base.OnAfterSuppressed();
    }

    /// <summary>
    /// Clears camp, timers and counters when the creature goes back to its room.
    /// </summary>
    public override void OnReturn()
    {
        base.OnReturn();
        ParamInit();
    }

    /// <summary>
    /// A fully depleted counter goes through Escape, which starts the villain transformation.
    /// </summary>
    public override void ActivateQliphothCounter()
    {
        base.ActivateQliphothCounter();

        Escape();
    }

    /// <summary>
    /// Only a contained hero reacts; one that is already hysteric or escaped ignores further drops.
    /// </summary>
    public override void ReducedQliphothCounter()
    {
        if (model.IsEscaped())
            return;

        if (_camp == Camp.HERO)
        {
            BeHysteric();
        }
    }

    /// <summary>
    /// Raising the counter while contained reverses hysteria; the animation plays the change back
    /// to hero.
    /// </summary>
    public override void AddedQliphothCounter()
    {
        if (model.IsEscaped())
            return;

        if(_camp == Camp.HYSTERIC)
        {
            _camp = Camp.HERO;
            animScript.TransformToHero();
        }
    }

    /// <summary>
    /// A hysteric creature skips the base check and takes damage whenever it is not transforming. A
    /// hero is immune during a skill whose attack type is 1.
    /// </summary>
    public override bool CanTakeDamage(UnitModel attacker, DamageInfo dmg)
    {
        if (_camp == Camp.HYSTERIC)
        {
            return !_isTransforming;
        }
        else if (_camp == Camp.HERO)
        {
            if (IsInSkill() && CurrentAttackType() == 1)
                return false;
        }

        return base.CanTakeDamage(attacker, dmg);
    }

    /// <summary>
    /// A villain may flee by teleporting when its health fraction falls below a threshold that
    /// lowers with each teleport. This is checked only while it is not delayed, using a skill,
    /// groggy or attacking.
    /// </summary>
    public override void OnTakeDamage(UnitModel actor, DamageInfo dmg, float value)
    {
        base.OnTakeDamage(actor, dmg, value);

        if (_camp == Camp.VILLAIN)
        {
            if(!motionDelayTimer.started && !IsInSkill() && !IsInGroggy() && !IsAttacking())
            {
                float currentCondition = model.hp / model.maxHp;
                // With teleportCnt 0 the threshold is 0.7, so health at 0.6 of maximum triggers a
                // teleport. The next thresholds are 0.4 and 0.1, and from the fourth the threshold
                // is negative, so no further teleport happens.
                double a = 1.0 - 0.3 * (teleportCnt + 1);
                if (a > currentCondition)
                {
                    TeleportToWorker();
                    teleportCnt++;
                }
            }
        }
    }

    /// <summary>
    /// Both work checks are refused while the villain transformation animation is running.
    /// </summary>
    public override bool IsWorkable()
    {
        return base.IsWorkable() && !_isTransforming;
    }

    public override bool OnOpenWorkWindow()
    {
        return base.OnOpenWorkWindow() && !_isTransforming;
    }

    /// <summary>
    /// A hero cannot be suppressed, automatically or manually; only hysteric and villain camps can.
    /// </summary>
    public override bool IsSuppressable()
    {
        return base.IsSuppressable() && _camp != Camp.HERO;
    }

    /// <summary>
    /// Sensors in passages detect only the villain.
    /// </summary>
    public override bool IsSensoredInPassage()
    {
        return base.IsSensoredInPassage() && _camp == Camp.VILLAIN;
    }

    public override bool IsAutoSuppressable()
    {
        return base.IsAutoSuppressable() && _camp != Camp.HERO;
    }

    /// <summary>
    /// The penalty applies whenever the counter is exactly 1, whatever the camp.
    /// </summary>
    public override int OnBonusWorkProb()
    {
        if(this.model.qliphothCounter == 1)
        {
            return _reducedWorkProbInHysteric;
        }
        return base.OnBonusWorkProb();
    }

    /// <summary>
    /// The base escape runs first. If the model then reports itself escaped, the villain
    /// transformation is skipped.
    /// </summary>
    public override void Escape()
    {
        base.Escape();

        if (model.IsEscaped())
            return;

        BeAVillain();
    }

    /// <summary>
    /// When a work goal completes at counter 2 with a healthy, sane agent, the work is paused and
    /// the Chu animation starts; the animation later calls Chu to heal and resume.
    /// </summary>
    public override void OnSkillGoalComplete(UseSkill skill)
    {
        base.OnSkillGoalComplete(skill);

        if(CheckChu(skill))
        {
            if(model.currentSkill != null)
            {
                model.currentSkill.PauseWorking();
                model.Unit.room.StopWorkDesc();
            }
            healTarget = skill.agent;
            animScript.ChuStart();
        }
    }

    /// <summary>
    /// Counter 1 is the hysteric-risk state: a good success ratio raises the counter and anything
    /// less lowers it. At counter 2, only a BAD feeling state lowers it.
    /// </summary>
    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);

        if(model.qliphothCounter == 1)
        {
            if (CheckOvercome(skill))
            {
                Overcome();
            }
            else
            {
                model.SubQliphothCounter();
            }
        }
        else if(model.qliphothCounter == 2)
        {
            if(skill.GetCurrentFeelingState() == CreatureFeelingState.BAD)
            {
                model.SubQliphothCounter();
            }
        }
    }

    /// <summary>
    /// Runs every tick while contained: it handles idle speech and the check for going out as a
    /// hero. Escaped behaviour is handled in UniqueEscape.
    /// </summary>
    public override void OnFixedUpdate(CreatureModel creature)
    {
        base.OnFixedUpdate(creature);

        if(!model.IsEscaped())
        {
            if(speechTimer.RunTimer())
            {
                speechTimer.StartTimer(speechTime);
                // Speech is skipped rather than queued when a bubble is already visible, and the
                // timer restarts anyway.
                if(CanSpeech())
                {
                    if(_camp == Camp.HERO)
                    {
                        ShowSpeech(SpeechKey.DEFAULT_HERO);
                    }
                    else if(_camp == Camp.HYSTERIC)
                    {
                        ShowSpeech(SpeechKey.DEFAULT_HYSTERIC);
                    }
                }
            }

            CheckOutside();
        }
    }

    /// <summary>
    /// Does nothing once health reaches zero, so a defeated creature stops acting before the
    /// suppression handling finishes.
    /// </summary>
    public override void UniqueEscape()
    {
        base.UniqueEscape();

        if (model.hp <= 0)
            return;

        switch (_camp)
        {
            case Camp.HERO:
                FixedUpdate_Hero();
                break;
            case Camp.HYSTERIC:
                FixedUpdate_Hysteric();
                break;
            case Camp.VILLAIN:
                FixedUpdate_Villain();
                break;
        }
    }

    /// <summary>
    /// Each tick the hero greets any new creatures first. It then either lets the busy state
    /// advance or picks an action: special skill, then normal skill, then a plain attack, and
    /// otherwise roams and teleports.
    /// </summary>
    void FixedUpdate_Hero()
    {
        CheckMeetingCreature();
        if (!IsMovable())
        {
            // While busy, the teleport timer is stopped so a fresh interval starts when roaming
            // resumes.
            skillCoolTimer_Hero_Normal.RunTimer();
            skillCoolTimer_Hero_Special.RunTimer();
            teleportTimer.StopTimer();

            StopMovement();
        }
        else
        {
            // A pending hysteric switch is applied only here, once the hero is free to act.
            if(_gonnaBeHysteric)
            {
                BeHysteric();
                return;
            }

            // Targets on the whole passage are considered with no facing check; the hero then
            // turns toward the nearest one.
            UnitModel nearestTarget = GetNearest(float.MaxValue, false);
            if(nearestTarget != null)
            {
                UnitModel skillTarget = GetNearest(_heroSkillRange, false);

                StopMovement();
                movable.SetDirection(GetTargetDirection(nearestTarget));

                // The special skill needs no range check beyond being in the passage, while the
                // normal skill needs a target within _heroSkillRange.
                if (!skillCoolTimer_Hero_Special.started)
                {
                    SkillStart((int)MagicalGirl_1.AttackPhase.SPECIAL);
                }
                else if (!skillCoolTimer_Hero_Normal.started && skillTarget != null)
                {
                    if (CanSpeech())
                    {
                        ShowSpeech(SpeechKey.HERO_SKILL_1);
                    }
                    SkillStart((int)MagicalGirl_1.AttackPhase.NORMAL);
                }
                else
                {
                    // The integer Random.Range excludes its upper bound, so attackType is 0 or 1.
                    int attackType = UnityEngine.Random.Range(0, 2);
                    if (CanSpeech())
                    {
                        ShowSpeech(SpeechKey.HERO_ATTACK);
                    }
                    AttackStart(attackType);
                }
            }
            else
            {
                // With no suppressable escaped creature left anywhere, the hero returns to its
                // room at once.
                if(GetEscapedCreatures().Count <= 0)
                {
                    ComeBack();
                }
                else
                {
                    if(movable.InElevator())
                    {
                        animScript.OnStop();
                    }
                    else
                    {
                        if (!movable.IsMoving())
                        {
                            MakeMovement();
                        }
                        else
                        {
                            animScript.OnMove();
                        }

                        // The first roaming tick only starts the interval. When it runs out, the
                        // hero teleports to a random escaped creature and starts a new interval.
                        if (teleportTimer.started)
                        {
                            if (teleportTimer.RunTimer())
                            {
                                CreatureModel target = GetTeleportTarget_Hero();
                                if (target != null)
                                {
                                    TeleportToPassage(target);
                                }
                                teleportTimer.StartTimer(teleportTime);
                            }
                        }
                        else
                        {
                            teleportTimer.StartTimer(teleportTime);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The hysteric creature stands still until its timer runs out and then starts turning into a
    /// villain. The timer is started here if OnStartHysteric has not already started it.
    /// </summary>
    void FixedUpdate_Hysteric()
    {
        StopMovement();

        if (hystericTimer.started)
        {
            if(hystericTimer.RunTimer())
            {
                BeAVillain();
            }
        }
        else
        {
            hystericTimer.StartTimer(hystericTime);
        }
    }

    /// <summary>
    /// The villain checks for nearby workers each tick. When free and off cooldown it attacks the
    /// nearest target with the special skill, and otherwise it roams.
    /// </summary>
    void FixedUpdate_Villain()
    {
        model.CheckNearWorkerEncounting();

        if (!IsMovable())
        {
            StopMovement();
        }
        else
        {
            // The attack cooldown advances only on free ticks, so time spent casting or groggy
            // does not count toward it.
            attackCoolTimer_Villain.RunTimer();

            UnitModel nearestTarget = GetNearest(float.MaxValue, false);
            if(nearestTarget != null && !attackCoolTimer_Villain.started)
            {
                StopMovement();
                movable.SetDirection(GetTargetDirection(nearestTarget));

                // The cast timer is started before SkillStart so that IsMovable can count the
                // wind-up down from the next tick.
                skillCastTimer_Villain.StartTimer(skillCastTime_Villain);
                SkillStart((int)MagicalGirl_1.AttackPhase.SPECIAL);
            }
            else
            {
                if (movable.InElevator())
                {
                    animScript.OnStop();
                }
                else
                {
                    if (!movable.IsMoving())
                    {
                        MakeMovement();
                    }
                    else
                    {
                        animScript.OnMove();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Subscribes this creature to overload-level changes and agent and officer deaths, or removes
    /// it; called in pairs at stage start and stage end.
    /// </summary>
    void SetObserver(bool active)
    {
        if(active)
        {
            Notice.instance.Observe(NoticeName.OnQliphothOverloadLevelChanged, this);
            Notice.instance.Observe(NoticeName.OnAgentDead, this);
            Notice.instance.Observe(NoticeName.OnOfficerDie, this);
        }
        else
        {
            Notice.instance.Remove(NoticeName.OnQliphothOverloadLevelChanged, this);
            Notice.instance.Remove(NoticeName.OnAgentDead, this);
            Notice.instance.Remove(NoticeName.OnOfficerDie, this);
        }
    }

    /// <summary>
    /// Heal only at counter 2, and only for an agent who is alive, not panicking and not crazy.
    /// </summary>
    bool CheckChu(UseSkill skill)
    {
        if (model.qliphothCounter != 2)
            return false;
        if(skill.agent.IsDead() || skill.agent.IsPanic() || skill.agent.IsCrazy())
            return false;
        return true;
    }

    /// <summary>
    /// Restores the chosen agent to full health and mental state and resumes the paused work. If
    /// the agent has died in between, nothing happens and the work stays paused.
    /// </summary>
    public void Chu()
    {
        if(healTarget != null && !healTarget.IsDead())
        {
            healTarget.RecoverHP(healTarget.maxHp);
            healTarget.RecoverMental(healTarget.maxMental);

            if(model.currentSkill != null)
            {
                model.currentSkill.ResumeWorking();
            }
        }
    }

    /// <summary>
    /// Example: 14 successes out of 20 cubes gives 0.7, which meets the ratio, while 13 gives 0.65
    /// and fails.
    /// </summary>
    bool CheckOvercome(UseSkill skill)
    {
        if ((float)skill.successCount / (float)skill.maxCubeCount < _overComeHystericCondition)
            return false;
        return true;
    }

    void Overcome()
    {
        model.AddQliphothCounter();
    }

    /// <summary>
    /// The creature goes out as a hero only when all of these hold: it has not helped this level,
    /// the counter is 2, it is not being worked on, the emergency level is at least TWO, and some
    /// suppressable creature has escaped.
    /// </summary>
    void CheckOutside()
    {
        if (_helped)
            return;
        if (model.qliphothCounter != 2)
            return;
        if (model.IsWorkingState())
            return;
        if (PlayerModel.emergencyController.currentLevel < EmergencyLevel.TWO)
            return;
        if (GetEscapedCreatures().Count <= 0)
            return;

        BeAHero();
    }

    /// <summary>
    /// Turns the contained creature into an escaped hero. It resets work state and health, records
    /// the worker baseline for hysteria, jumps to an escaped creature (or to the department passage
    /// centre if there is none), and starts the skill and teleport timers.
    /// </summary>
    void BeAHero()
    {
        animScript.OnBeingAHero();

        // The ratio in OnWorkerDie is measured against this snapshot, so workers added later do
        // not change the threshold.
        aliveWorkers = GetAlive().Count;
        deadInHero.Clear();

        model.WorkParamInit();
        model.isOverloaded = false;

        // The state and faction are set directly here, so model.Escape is not used for the hero.
        model.state = CreatureState.ESCAPE;
        model.baseMaxHp = model.metaInfo.maxHp;
        model.hp = model.metaInfo.maxHp;

        CreatureModel target = GetTeleportTarget_Hero();
        if(target != null)
        {
            TeleportToPassage(target);
        }
        else
        {
            MapNode node = model.sefira.sefiraPassage.centerNode;
            Teleport(node);
        }

        model.SetFaction(FactionTypeList.StandardFaction.EscapedCreature);

        _camp = Camp.HERO;

        // Initial cooldowns are longer than the regular ones, which delays the first skills after
        // appearing.
        skillCoolTimer_Hero_Normal.StartTimer(skillInitCoolTime_Hero_Normal);
        skillCoolTimer_Hero_Special.StartTimer(skillInitCoolTime_Hero_Special);
        teleportTimer.StartTimer(teleportTime);

        _helped = true;

        ShowSpeech(SpeechKey.HERO_APPEAR);
    }

    /// <summary>
    /// Stopping the groggy timer prevents a pending groggy end from firing while hysteric.
    /// OnStartHysteric is expected back from the animation.
    /// </summary>
    void BeHysteric()
    {
        _camp = Camp.HYSTERIC;
        StopMovement();
        animScript.TransformToHysteric();
        groggyTimer.StopTimer();
    }

    /// <summary>
    /// Starts the hysteric countdown only when escaped. A contained hysteric creature waits for the
    /// counter to change instead.
    /// </summary>
    public void OnStartHysteric()
    {
        if (model.IsEscaped())
        {
            ShowSpeech(SpeechKey.BE_HYSTERIC);
            hystericTimer.StartTimer(hystericTime);
        }
    }

    /// <summary>
    /// Cancels any work in progress and starts the villain animation. The camp changes only when
    /// OnEndTransformToVillain is called back.
    /// </summary>
    void BeAVillain()
    {
        if (model.currentSkill != null)
        {
            model.currentSkill.CancelWork();
        }

        animScript.TransformToVillain();
        _isTransforming = true;
    }

    /// <summary>
    /// If the creature was contained, it escapes and teleports straight to a random eligible
    /// worker. If it was already escaped, for example as a hero turned hysteric, it stays where it
    /// is.
    /// </summary>
    public void OnEndTransformToVillain()
    {
        _camp = Camp.VILLAIN;

        if(!model.IsEscaped())
        {
            model.Escape();
            TeleportToWorker();
        }
        else
        {
            model.Escape();
        }

        _isTransforming = false;

        // The villain waits the longer initial cooldown before its first laser.
        attackCoolTimer_Villain.StartTimer(attackInitCoolTime_Villain);
    }

    /// <summary>
    /// A hysteric creature returns before OnMove, so its animation is not switched to moving.
    /// </summary>
    void MakeMovement()
    {
        switch (_camp)
        {
            case Camp.HERO:
                MakeMovement_Hero();
                break;
            case Camp.HYSTERIC:
                return;
            case Camp.VILLAIN:
                MakeMovement_Villain();
                break;
        }

        animScript.OnMove();
    }

    void MakeMovement_Hero()
    {
        MapNode nextNode = MapGraph.instance.GetCreatureRoamingPoint();
        model.MoveToNode(nextNode);
    }

    void MakeMovement_Villain()
    {
        MapNode nextNode = MapGraph.instance.GetCreatureRoamingPoint();
        model.MoveToNode(nextNode);
    }

    void StopMovement()
    {
        movable.StopMoving();
        animScript.OnStop();
    }

    /// <summary>
    /// Skipped while escaped. Otherwise the counter drops if too few workers died this level, then
    /// the tally and the help flag reset for the new level.
    /// </summary>
    void OnOverLoadLevelChanged()
    {
        if (model.IsEscaped())
            return;

        if(deadInThisLevel.Count < _subQliphothCondition_WorkerDie)
        {
            model.SubQliphothCounter();
        }
        deadInThisLevel.Clear();
        _helped = false;
    }

    /// <summary>
    /// Every death counts toward the per-level tally. Only deaths while escaped as a hero count
    /// toward hysteria; a null or non-worker payload is ignored.
    /// </summary>
    void OnWorkerDie(WorkerModel worker)
    {
        if (worker == null)
            return;

        if(!deadInThisLevel.Contains(worker))
            deadInThisLevel.Add(worker);

        if (model.IsEscaped() && _camp == Camp.HERO)
        {
            if(!deadInHero.Contains(worker))
                deadInHero.Add(worker);

            // Example: with 10 workers alive at BeAHero, the second death gives 2/10 = 0.2 and
            // marks the hero to turn hysteric.
            if((float)deadInHero.Count / (float)aliveWorkers >= _hystericConditionInHero)
            {
                _gonnaBeHysteric = true;
            }
        }
    }

    /// <summary>
    /// Puts the creature back in its room in calm HERO state. ParamInit runs before the state and
    /// faction change, so timers and camp are reset first.
    /// </summary>
    void ComeBack()
    {
        Teleport(model.roomNode);
        ParamInit();
        model.state = CreatureState.WAIT;
        model.SetFaction(FactionTypeList.StandardFaction.IdleCreature);
        StopMovement();
        model.ClearCommand();
    }

    /// <summary>
    /// Death notices carry the worker first. Overload notices carry the previous level first; a
    /// change from level 1 is ignored.
    /// </summary>
    public void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.OnQliphothOverloadLevelChanged)
        {
            if (param == null || param.Length <= 0)
                return;
            int beforeLevel = (int)param[0];
            if (beforeLevel == 1)
                return;
            OnOverLoadLevelChanged();
        }
        else if (notice == NoticeName.OnAgentDead || notice == NoticeName.OnOfficerDie)
        {
            if (param == null || param.Length <= 0)
                return;
            WorkerModel worker = param[0] as WorkerModel;
            OnWorkerDie(worker);
        }
    }

    /// <summary>
    /// The distance limit starts at 10000, so a target farther than that is never returned even
    /// when the range passed in is float.MaxValue.
    /// </summary>
    UnitModel GetNearest(float range, bool needDir = true)
    {
        List<UnitModel> list = GetTargets(range, needDir);
        UnitModel res = null;
        float min = 10000;
        foreach (UnitModel unit in list)
        {
            float distance = GetDistance(unit);
            if (distance < min)
            {
                res = unit;
                min = distance;
            }
        }
        return res;
    }

    /// <summary>
    /// Lists hostile units that share the current passage and are within range, and also in view
    /// when needDir is set. It returns an empty list when the creature is not in a passage.
    /// </summary>
    List<UnitModel> GetTargets(float range, bool needDir = true)
    {
        List<UnitModel> res = new List<UnitModel>();
        if (currentPassage == null)
            return res;
        foreach (MovableObjectNode mov in currentPassage.GetEnteredTargets(movable))
        {
            UnitModel unit = mov.GetUnit();
            if (!IsHostile(mov))
                continue;
            if (!IsInRange(unit, range))
                continue;
            if (needDir && !IsInView(unit))
                continue;

            res.Add(unit);
        }

        return res;
    }

    /// <summary>
    /// Same filter as GetTargets, but it keeps living workers instead of hostile units; OnBang uses
    /// it to pick heal recipients.
    /// </summary>
    List<UnitModel> GetHealTargets(float range, bool needDir = true)
    {
        List<UnitModel> res = new List<UnitModel>();
        if (currentPassage == null)
            return res;
        foreach (MovableObjectNode mov in currentPassage.GetEnteredTargets(movable))
        {
            UnitModel unit = mov.GetUnit();
            if (!IsHealTarget(mov))
                continue;
            if (!IsInRange(unit, range))
                continue;
            if (needDir && !IsInView(unit))
                continue;

            res.Add(unit);
        }

        return res;
    }

    /// <summary>
    /// The bound is inclusive: a unit exactly at the range counts.
    /// </summary>
    bool IsInRange(UnitModel target, float range)
    {
        float distance = GetDistance(target);

        if (range >= distance)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Only horizontal position matters. A unit at the same x is always in view, and any direction
    /// other than LEFT or RIGHT sees everything.
    /// </summary>
    bool IsInView(UnitModel target)
    {
        Vector3 my = movable.GetCurrentViewPosition();
        float x = my.x;
        float x2 = target.GetCurrentViewPosition().x;
        if (model.GetDirection() == UnitDirection.LEFT)
        {
            if (x < x2)
                return false;
        }
        else if (model.GetDirection() == UnitDirection.RIGHT)
        {
            if (x > x2)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Horizontal gap divided by the current scale, so ranges stay the same at any zoom. Example: a
    /// gap of 6 at scale 2 gives a distance of 3.
    /// </summary>
    float GetDistance(UnitModel target)
    {
        float normalLength = movable.currentScale;
        Vector3 my = movable.GetCurrentViewPosition();
        float x = my.x;
        float x2 = target.GetCurrentViewPosition().x;
        float distance = Math.Abs(x - x2);
        distance /= normalLength;
        return distance;
    }

    /// <summary>
    /// Dead or untargetable units and the creature itself are excluded. A hero also excludes
    /// workers, while hysteric and villain camps treat workers as hostile.
    /// </summary>
    bool IsHostile(MovableObjectNode mov)
    {
        UnitModel unit = mov.GetUnit();
        if (unit.hp <= 0 || !unit.IsAttackTargetable())
            return false;
        if (unit == model)
            return false;
        if(_camp == Camp.HERO && unit is WorkerModel)
        {
            return false;
        }
        return true;
    }

    bool IsHealTarget(MovableObjectNode mov)
    {
        UnitModel unit = mov.GetUnit();
        WorkerModel target = unit as WorkerModel;
        if (target == null)
            return false;
        if (target.IsDead())
            return false;
        return true;
    }

    /// <summary>
    /// Keeps the current facing if the target is ahead and flips it otherwise.
    /// </summary>
    UnitDirection GetTargetDirection(UnitModel target)
    {
        UnitDirection res = model.GetDirection();
        if (!IsInView(target))
        {
            res = res == UnitDirection.LEFT ? UnitDirection.RIGHT : UnitDirection.LEFT;
        }
        return res;
    }

    /// <summary>
    /// This is not a pure query. It advances the motion delay, skill, laser pattern and groggy
    /// timers, so it must run exactly once per tick. OnTakeDamage checks the same states without
    /// calling it.
    /// </summary>
    bool IsMovable()
    {
        // A running motion delay blocks every other state and lets nothing else advance on that
        // tick.
        if(motionDelayTimer.started)
        {
            motionDelayTimer.RunTimer();
            return false;
        }

        if (IsInSkill())
        {
            if (_camp == Camp.VILLAIN)
            {
                if (skillCastTimer_Villain.started)
                {
                    if (skillCastTimer_Villain.RunTimer())
                    {
                        animScript.OnCastingEnd();
                    }
                }
                else if (skillRemainTimer_Villain.started)
                {
                    if (skillRemainTimer_Villain.RunTimer())
                    {
                        ShootingEnd();
                    }

                    // The pattern timer shares the tick with the remain timer. The villain moves
                    // to phase 2 and restarts the timer, then moves to phase 3 with no further
                    // restart.
                    if (laserPatternTimer.RunTimer())
                    {
                        if (_laserPhase == LaserPhase.FIRST)
                        {
                            _laserPhase = LaserPhase.SECOND;
                            ShootLaser_Villain(2);
                            laserPatternTimer.StartTimer(laserPatternTime_Villain_2nd);
                        }
                        else if (_laserPhase == LaserPhase.SECOND)
                        {
                            _laserPhase = LaserPhase.THIRD;
                            ShootLaser_Villain(3);
                        }
                    }
                }
            }
            else
            {
                if (skillRemainTimer_Hero.started)
                {
                    if (skillRemainTimer_Hero.RunTimer())
                    {
                        ShootingEnd();
                    }

                    // The hero laser has only one step, from FIRST to SECOND, triggered when the
                    // pattern timer runs out.
                    if (laserPatternTimer.RunTimer())
                    {
                        if (_laserPhase == LaserPhase.FIRST)
                        {
                            animScript.ShootLaser_Hero(2);
                            _laserPhase = LaserPhase.SECOND;
                        }
                    }
                }
            }

            return false;
        }

        // Groggy ends through the animation. GroggyEnd asks it to finish, and OnGroggyEnd applies
        // the follow-up.
        if (IsInGroggy())
        {
            if(groggyTimer.RunTimer())
            {
                GroggyEnd();
            }
            return false;
        }

        if(IsAttacking())
        {
            return false;
        }

        return true;
    }

    bool IsAttacking()
    {
        return animScript.IsAttacking();
    }

    bool IsInSkill()
    {
        return animScript.IsInSkill();
    }

    bool IsInGroggy()
    {
        return animScript.IsInGroggy();
    }

    /// <summary>
    /// Read by CanTakeDamage to decide immunity during a hero skill.
    /// </summary>
    public int CurrentAttackType()
    {
        return animScript.CurrentAttackType();
    }

    void AttackStart(int attackType)
    {
        animScript.OnAttackStart(attackType);
    }

    /// <summary>
    /// Animation callback after a plain attack; it starts the pause that IsMovable waits out.
    /// </summary>
    public void OnAttackEnd()
    {
        MotionDelay();
    }

    /// <summary>
    /// The phase is reset before the animation starts, so damage getters read FIRST at the start of
    /// every skill.
    /// </summary>
    void SkillStart(int attackType)
    {
        _laserPhase = LaserPhase.FIRST;
        animScript.OnSkillStart(attackType);
    }

    /// <summary>
    /// A special skill leads to groggy and its cooldown; a normal skill leads to its cooldown and a
    /// short motion delay. The villain's special cooldown uses the initial-cooldown range.
    /// </summary>
    public void OnSkillEnd(int attackType)
    {
        if (attackType == (int)MagicalGirl_1.AttackPhase.SPECIAL)
        {
            GroggyStart();
            if (_camp == Camp.HERO)
            {
                skillCoolTimer_Hero_Special.StartTimer(skillCoolTime_Hero_Special);
            }
            else if (_camp == Camp.VILLAIN)
            {
                attackCoolTimer_Villain.StartTimer(attackInitCoolTime_Villain);
            }
        }
        else
        {
            if (_camp == Camp.HERO)
            {
                skillCoolTimer_Hero_Normal.StartTimer(skillCoolTime_Hero_Normal);
            }
            MotionDelay();
        }
    }

    /// <summary>
    /// The delay range depends on the camp when the delay starts, not on the camp when the action
    /// began.
    /// </summary>
    void MotionDelay()
    {
        float delay = motionDelay_Hero;
        if(this._camp == Camp.VILLAIN)
        {
            delay = motionDelay_Villain;
        }
        motionDelayTimer.StartTimer(delay);
    }

    void GroggyStart()
    {
        float groggyTime = groggy_Hero;
        if(_camp == Camp.VILLAIN)
        {
            groggyTime = groggy_Villain;
        }
        animScript.OnGroggyStart();
        groggyTimer.StartTimer(groggyTime);
    }

    void GroggyEnd()
    {
        animScript.FinishGroggy();
    }

    /// <summary>
    /// After groggy, the villain jumps to a random eligible worker before its motion delay; a hero
    /// only pauses.
    /// </summary>
    public void OnGroggyEnd()
    {
        if (_camp == Camp.VILLAIN)
        {
            TeleportToWorker();
        }

        MotionDelay();
    }

    /// <summary>
    /// Restores every living worker to full health and mental state.
    /// </summary>
    public void OnAfterDeadScene()
    {
        List<WorkerModel> allAlive = new List<WorkerModel>(GetAlive());
        foreach (WorkerModel worker in allAlive)
        {
            worker.RecoverHP(worker.maxHp);
            worker.RecoverMental(worker.maxMental);
        }
    }

    /// <summary>
    /// Reads the full worker list and keeps each living worker once, even if the list holds the
    /// same worker twice.
    /// </summary>
    List<WorkerModel> GetAlive()
    {
        List<WorkerModel> res = new List<WorkerModel>();
        List<WorkerModel> all = WorkerManager.instance.GetWorkerList();
        foreach (WorkerModel worker in all)
        {
            if (!worker.IsDead())
            {
                if (res.Contains(worker))
                    continue;
                res.Add(worker);
            }
        }
        return res;
    }

    /// <summary>
    /// Damages hostile units in view within _heroSkillDmgRange, heals workers in view within the
    /// same range, and gives a suppression line if any creature was killed.
    /// </summary>
    public void OnBang()
    {
        List<UnitModel> unitsToDamage = new List<UnitModel>(GetTargets(_heroSkillDmgRange));
        List<UnitModel> healTargets   = new List<UnitModel>(GetHealTargets(_heroSkillDmgRange));

        List<UnitModel> enemies = new List<UnitModel>();
        foreach (UnitModel unit in unitsToDamage)
        {
            unit.TakeDamage(model, BangDamage_Hero);
            MakeDamageEffect(unit.GetCurrentViewPosition());
            DamageParticleEffect eft = DamageParticleEffect.Invoker(unit, BangDamage_Hero.type, model);
            // Only creatures brought to zero health by this bang count for the suppression speech;
            // killed non-creatures are not collected.
            if(unit.hp <= 0 && unit is CreatureModel)
            {
                enemies.Add(unit);
            }
        }

        foreach (UnitModel target in healTargets)
        {
            WorkerModel healed = target as WorkerModel;
            {
                if (healed != null)
                {
                    healed.RecoverHP(BangHeal_Hp);
                    healed.RecoverMental(BangHeal_Mp);
                }
            }
        }

        if(enemies.Count > 0)
        {
            SuppressSpeech(enemies);
        }
    }

    /// <summary>
    /// Stops the laser timers of both camps, so it is safe to call from either laser path.
    /// </summary>
    public void ShootingEnd()
    {
        laserPatternTimer.StopTimer();
        skillRemainTimer_Hero.StopTimer();
        skillRemainTimer_Villain.StopTimer();
        animScript.ShootingEnd();
    }

    /// <summary>
    /// Moves straight to a map node, playing the teleport effect at the old position and then at
    /// the new one.
    /// </summary>
    void Teleport(MapNode node)
    {
        animScript.TeleportEffect(_camp, movable.GetCurrentViewPosition(), false);
        model.SetCurrentNode(node);
        animScript.TeleportEffect(_camp, node.GetPosition(), true);
    }

    /// <summary>
    /// Jumps to a random node of the unit's passage. It does nothing if the unit, its passage or
    /// the node list is missing or empty.
    /// </summary>
    void TeleportToPassage(UnitModel unit)
    {
        if (unit == null)
            return;
        PassageObjectModel passage = unit.GetMovableNode().currentPassage;
        if (passage == null)
            return;

        List<MapNode> nodes = new List<MapNode>(passage.GetNodeList());
        if (nodes.Count <= 0)
            return;

        MapNode node = nodes[UnityEngine.Random.Range(0, nodes.Count)];
        Teleport(node);
    }

    /// <summary>
    /// Candidates are living workers who are in a passage, not in an elevator, and not currently
    /// working. With none, the creature stays put.
    /// </summary>
    void TeleportToWorker()
    {
        List<WorkerModel> allAlive = new List<WorkerModel>(GetAlive());
        List<WorkerModel> candidates = new List<WorkerModel>();
        foreach (WorkerModel worker in allAlive)
        {
            AgentModel agent = worker as AgentModel;
            if(worker.GetMovableNode().InElevator())
            {
                continue;
            }
            if(agent != null && agent.currentSkill != null)
            {
                continue;
            }
            if (worker.GetMovableNode().currentPassage == null)
                continue;
            candidates.Add(worker);
        }

        if(candidates.Count > 0)
        {
            WorkerModel worker = candidates[UnityEngine.Random.Range(0, candidates.Count)];

            Teleport(worker);
        }
    }

    /// <summary>
    /// Moves onto the unit's edge, then hits every hostile unit within _villainTeleportDmgRange in
    /// that passage, regardless of facing and regardless of camp.
    /// </summary>
    void Teleport(UnitModel unit)
    {
        if (unit == null)
            return;
        MovableObjectNode node = unit.GetMovableNode();
        if (node != null)
        {
            animScript.TeleportEffect(_camp, movable.GetCurrentViewPosition(), false);
            animScript.TeleportEffect(_camp, node.GetCurrentViewPosition(), true);

            movable.SetCurrentEdge(node);

            if(currentPassage != null)
            {
                // Targets are gathered after SetCurrentEdge, so the range is measured from the new
                // position.
                List<UnitModel> units = new List<UnitModel>(GetTargets(_villainTeleportDmgRange, false));
                foreach (UnitModel target in units)
                {
                    target.TakeDamage(model, TeleportDamage_Villain);
                    MakeDamageEffect(target.GetCurrentViewPosition());
                    DamageParticleEffect eft = DamageParticleEffect.Invoker(target, TeleportDamage_Villain.type, model);
                }
            }
        }
    }

    /// <summary>
    /// Looks up a creature parameter by key; GetParamData reads its desc text.
    /// </summary>
    CreatureStaticData.ParameterData GetParam(string key)
    {
        return model.metaInfo.creatureStaticData.GetParam(key);
    }

    string GetParamData(string key)
    {
        return GetParam(key).desc;
    }

    /// <summary>
    /// Builds a key from the prefix and a random variant index, reads the parameter text, trims it,
    /// and shows it directly. Unlike some callers, it does not check CanSpeech itself.
    /// </summary>
    public void ShowSpeech(SpeechKey key)
    {
        int index = (int)key;
        string param = speechParam[index];
        // The integer Random.Range excludes the count, so indices run from 0 to speechNum[index] -
        // 1 and match the zero-based keys.
        int randomIndex = UnityEngine.Random.Range(0, speechNum[index]);
        string addStr = randomIndex.ToString();
        string desc = string.Concat(param, addStr);
        string speech = GetParamData(desc).Trim();

        model.ShowCreatureSpeechDirect(speech, 2);
    }

    /// <summary>
    /// Collects distinct non-worker, targetable units in the passage and keeps those not met
    /// before. The two special creature scripts get their own line straight away, and otherwise one
    /// line is given for the highest risk level among the new units.
    /// </summary>
    void CheckMeetingCreature()
    {
        if (movable.currentPassage == null)
            return;

        List<UnitModel> entered = new List<UnitModel>();
        List<UnitModel> newEncounters = new List<UnitModel>();
        List<UnitModel> aleph = new List<UnitModel>();
        List<UnitModel> waw   = new List<UnitModel>();
        List<UnitModel> he    = new List<UnitModel>();
        List<UnitModel> teth  = new List<UnitModel>();

        foreach(MovableObjectNode node in movable.currentPassage.GetEnteredTargets(movable))
        {
            UnitModel unit = node.GetUnit();
            if(unit == null)
            {
                continue;
            }
            if(!unit.IsAttackTargetable())
            {
                continue;
            }
            if(unit is WorkerModel)
            {
                continue;
            }
            if(unit == model)
            {
                continue;
            }
            if(entered.Contains(unit))
            {
                continue;
            }
            entered.Add(unit);
        }

        if (entered.Count == 0)
            return;

        // Units stay in encountered until the next ParamInit, so leaving and re-entering the
        // passage brings no new greeting.
        foreach (UnitModel unit in entered)
        {
            if (encountered.Contains(unit))
            {
                continue;
            }
            encountered.Add(unit);
            newEncounters.Add(unit);
        }

        foreach(UnitModel unit in newEncounters)
        {
            CreatureModel creature = unit as CreatureModel;
            if (creature != null)
            {
                if (creature.script is MagicalGirl_2)
                {
                    ShowSpeech(SpeechKey.MEETING_GREED);
                }
                else if (creature.script is KnightOfDespair)
                {
                    ShowSpeech(SpeechKey.MEETING_DESPAIR);
                }
                else if(creature.metaInfo.GetRiskLevel() == RiskLevel.ALEPH)
                {
                    aleph.Add(unit);
                }
                else if (creature.metaInfo.GetRiskLevel() == RiskLevel.WAW)
                {
                    waw.Add(unit);
                }
                else if (creature.metaInfo.GetRiskLevel() == RiskLevel.HE)
                {
                    he.Add(unit);
                }
                else if (creature.metaInfo.GetRiskLevel() == RiskLevel.TETH)
                {
                    teth.Add(unit);
                }
            }
        }

        // The special-creature lines above ignore this check; only the risk-level line waits for a
        // free speech bubble.
        if (!CanSpeech())
            return;

        if (aleph.Count > 0)
        {
            ShowSpeech(SpeechKey.MEETING_ALEPH);
        }
        else if (waw.Count > 0)
        {
            ShowSpeech(SpeechKey.MEETING_WAW);
        }
        else if (he.Count > 0)
        {
            ShowSpeech(SpeechKey.MEETING_HE);
        }
        else if (teth.Count > 0)
        {
            ShowSpeech(SpeechKey.MEETING_TETH);
        }
    }

    /// <summary>
    /// Speech is considered busy while the speech text object is active.
    /// </summary>
    bool CanSpeech()
    {
        if(Unit.speech.textObject.gameObject.activeSelf)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The first killed creature with one of the two special scripts gets its own line immediately
    /// and ends the call. Otherwise one generic line is shown, but only if no speech is visible.
    /// </summary>
    public void SuppressSpeech(List<UnitModel> suppressed)
    {
        foreach (UnitModel u in suppressed)
        {
            CreatureModel creature = u as CreatureModel;
            if(creature != null)
            {
                MagicalGirl_2 greed = creature.script as MagicalGirl_2;
                if (greed != null)
                {
                    ShowSpeech(SpeechKey.SUPPRESS_GREED);
                    return;
                }
                KnightOfDespair despair = creature.script as KnightOfDespair;
                if (despair != null)
                {
                    ShowSpeech(SpeechKey.SUPPRESS_DESPAIR);
                    return;
                }
            }
        }
        if (CanSpeech())
            ShowSpeech(SpeechKey.SUPPRESS);
    }

    /// <summary>
    /// Picks a random escaped creature that is in a passage that is not isolated and is not in an
    /// elevator; it returns null when none qualifies.
    /// </summary>
    CreatureModel GetTeleportTarget_Hero()
    {
        List<CreatureModel> escapedCreatures = GetEscapedCreatures();
        List<CreatureModel> candidates       = new List<CreatureModel>();
        CreatureModel result = null;

        if (escapedCreatures.Count <= 0)
        {
            return null;
        }

        foreach (CreatureModel escaped in escapedCreatures)
        {
            if (escaped.GetMovableNode().currentPassage == null)
                continue;
            if (escaped.GetMovableNode().currentPassage.IsIsolate())
                continue;
            if(escaped.GetMovableNode().InElevator())
            {
                continue;
            }
            candidates.Add(escaped);
        }

        if (candidates.Count <= 0)
        {
            return null;
        }

        result = candidates[UnityEngine.Random.Range(0, candidates.Count)];
        return result;
    }

    /// <summary>
    /// Gathers suppressable escaped creatures, their suppressable escaped children and escaped
    /// ordeal creatures into one list.
    /// </summary>
    List<CreatureModel> GetEscapedCreatures()
    {
        List<CreatureModel> res         = new List<CreatureModel>();
        List<CreatureModel> sefiraList  = SefiraManager.instance.GetEscapedCreatures();
        List<OrdealCreatureModel> ordealList = new List<OrdealCreatureModel>(OrdealManager.instance.GetOrdealCreatureList());

        foreach(CreatureModel creature in sefiraList)
        {
            // A BinahCoreScript creature is skipped together with its children, because the skip
            // comes before the child loop.
            if(creature.script is BinahCoreScript)
                continue;
            // Children are checked even when their parent itself is not escaped.
            List<ChildCreatureModel> children = creature.GetAliveChilds();
            foreach(ChildCreatureModel child in children)
            {
                if (!child.script.IsSuppressable())
                    continue;
                if (!child.IsEscapedOnlyEscape())
                    continue;
                res.Add(child);
            }

            if (!creature.IsEscapedOnlyEscape())
                continue;
            if (!creature.script.IsSuppressable())
                continue;
            res.Add(creature);
        }

        foreach(OrdealCreatureModel ordealCreature in ordealList)
        {
            if (!ordealCreature.IsEscapedOnlyEscape())
                continue;
            if (!ordealCreature.script.IsSuppressable())
                continue;
            res.Add(ordealCreature);
        }

        return res;
    }

    /// <summary>
    /// Damage grows with the laser phase current at the moment of the hit.
    /// </summary>
    public DamageInfo GetAttackDamage_Villain()
    {
        float value = 0;
        switch (_laserPhase)
        {
            case LaserPhase.FIRST:
                value = attackDmg_Villain_1st;
                break;
            case LaserPhase.SECOND:
                value = attackDmg_Villain_2nd;
                break;
            case LaserPhase.THIRD:
                value = attackDmg_Villain_3rd;
                break;
        }
        DamageInfo res = new DamageInfo(_attackDmgType_Villain, value);
        return res;
    }

    public float GetAttackHeal_Villain()
    {
        return UnityEngine.Random.Range(_attackHealMin_Villain, _attackHealMax_Villain);
    }

    void ShootLaser_Villain(int phase)
    {
        animScript.ShootLaser_Villain(phase);
    }

    /// <summary>
    /// Only FIRST and SECOND are handled because the hero laser never advances past SECOND in
    /// IsMovable.
    /// </summary>
    public DamageInfo GetLaserDamage_Hero()
    {
        float value = 0;
        switch (_laserPhase)
        {
            case LaserPhase.FIRST:
                value = LaserDamage_Hero_1st;
                break;
            case LaserPhase.SECOND:
                value = LaserDamage_Hero_2nd;
                break;
        }
        DamageInfo res = new DamageInfo(_laserDmgType, value);
        return res;
    }

    public float GetLaserHealHp_Hero()
    {
        float value = LaserHeal_Hp;
        return value;
    }

    public float GetLaserHealMP_Hero()
    {
        float value = LaserHeal_Mp;
        return value;
    }

    /// <summary>
    /// Called when the hero laser fires; it starts the total duration and the wait until the second
    /// phase.
    /// </summary>
    public void OnShootLaser_Hero()
    {
        skillRemainTimer_Hero.StartTimer(skillRemainTime_Hero);
        laserPatternTimer.StartTimer(laserPatternTime_Hero);
    }

    /// <summary>
    /// Called when the villain laser fires; the first pattern interval leads to phase 2, as handled
    /// in IsMovable.
    /// </summary>
    public void OnShootLaser_Villain()
    {
        skillRemainTimer_Villain.StartTimer(skillRemainTime_Villain);
        laserPatternTimer.StartTimer(laserPatternTime_Villain_1st);
    }

    /// <summary>
    /// The camp is passed on so the animation can pick the effect for the current form.
    /// </summary>
    public void MakeDamageEffect(Vector3 position)
    {
        animScript.OnMakeDamageEffect(_camp, position);
    }
}
