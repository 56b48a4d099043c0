/*
 * A child creature of a SlimeGirl parent, with 200 HP and 6 to 12 damage, that follows the parent
 * between passages and attacks nearby units otherwise. Each escape tick checks IsMovable first,
 * then HaveToMove. If the parent passes IsEscapedOnlyEscape and is in another passage, the pawn
 * walks toward it; otherwise it targets units within 8 and attacks within 1. The pawn the parent
 * holds as sacrifce takes no damage and stands still. OnViewInit rolls speed and HP and resolves
 * the parent script used everywhere else.
 */
using System;
using UnityEngine;

public class SlimePawn : SlimeCreature
{
    private const float RECOGNIZE_RANGE = 8f;
    private const float ATTACK_RANGE = 1f;
    private const float ATK_DMG_RANGE = 1.5f;
    private const float _speed_min = 1.9f;
    private const float _speed_max = 2.1f;
    private const int _max_hp_min = 200;
    private const int _max_hp_max = 200;
    const string RISK_LEVEL = "HE";
    const string CODE_ID = "D-01-106-2";
    const string DEFENSE_ID = "1";
    private const int _atkDmgMin = 6;
    private const int _atkDmgMax = 12;
    private const RwbpType _atkDmgType = RwbpType.B;

    SlimeGirl script;
    SlimePawnAnim _animScript;

    /// <summary>
    /// Each read rolls a new speed. Random.Range with floats includes both ends, so the value lies
    /// between 1.9 and 2.1.
    /// </summary>
    static float SPEED => UnityEngine.Random.Range(_speed_min, _speed_max);
    /// <summary>
    /// The integer Random.Range excludes its upper bound, so the +1 makes 200 reachable. With both
    /// bounds at 200, the result is always 200.
    /// </summary>
    static int MAX_HP => UnityEngine.Random.Range(_max_hp_min, _max_hp_max + 1);
    static DamageInfo AttackDmg => new DamageInfo(RwbpType.B, _atkDmgMin, _atkDmgMax);

    ChildCreatureModel Model => model as ChildCreatureModel;
    public SlimePawnAnim animScript
    {
        get
        {
            if (_animScript == null)
            {
                _animScript = Unit.animTarget as SlimePawnAnim;
            }
            return _animScript;
        }
    }

    bool CheckIfSacrifice()
    {
        // True only for the pawn the parent currently stores in sacrifce. This needs script to be
        // set by OnViewInit.
        return script.sacrifce == this;
    }

    public override bool CanTakeDamage(UnitModel attacker, DamageInfo dmg)
    {
        // The sacrifice pawn refuses all damage; every other pawn uses the base rule.
        if (CheckIfSacrifice())
        {
            return false;
        }
        return base.CanTakeDamage(attacker, dmg);
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript.SetScript(this);
        script = (model as ChildCreatureModel).parent.script as SlimeGirl;
        Model.SetDefenseId(DEFENSE_ID);
        Model.baseMaxHp = MAX_HP;
        model.hp = model.baseMaxHp;
        Model.SetSpeed(SPEED);
    }

    public override string GetRiskLevel()
    {
        return RISK_LEVEL;
    }

    /// <summary>
    /// Sacrifice and Suppressed both kill the pawn by zeroing hp before calling the model's
    /// Suppressed.
    /// </summary>
    public void Sacrifice()
    {
        model.hp = 0;
        model.Suppressed();
    }

    public void Suppressed()
    {
        model.hp = 0;
        model.Suppressed();
    }

    public override void OnSuppressed()
    {
        base.OnSuppressed();
        animScript.OnDie();
    }

    public override void UniqueEscape()
    {
        if (model.state != CreatureState.ESCAPE || model.hp <= 0)
        {
            return;
        }

        base.UniqueEscape();

        if (!IsMovable())
        {
            StopMovement();
            return;
        }

        // Following the parent to its passage takes priority over attacking anything nearby.
        if (HaveToMove())
        {
            MakeMovement();
        }
        else
        {
            UnitModel target = GetNearest(RECOGNIZE_RANGE, false);
            if (target == null)
            {
                if (!movable.IsMoving())
                {
                    MakeMovement();
                }
            }
            else
            {
                // Attack starts within 1. Otherwise the pawn walks toward the target's node and
                // retries next tick.
                if (IsInRange(target, ATTACK_RANGE))
                {
                    PrepareAttack(target);
                    AttackStart();
                }
                else
                {
                    model.MoveToMovable(target.GetMovableNode());
                }
            }
        }
    }

    void AttackStart()
    {
        animScript.OnAttackStart();
    }

    bool HaveToMove()
    {
        // HaveToMove is false with no parent, when the parent fails IsEscapedOnlyEscape, or when
        // both are in the same passage. If both passages are null, they count as equal, so the
        // pawn does not move.
        if (script == null)
        {
            return false;
        }
        if (!script.model.IsEscapedOnlyEscape())
        {
            return false;
        }
        var slimePassage = script.currentPassage;
        if (slimePassage == currentPassage)
        {
            return false;
        }
        return true;
    }

    public override void OnAttackDamageTimeCalled()
    {
        base.OnAttackDamageTimeCalled();
        // Damage uses a 1.5 range, wider than the 1 needed to start the attack, so a target that
        // shifted slightly is still hit.
        UnitModel target = GetNearest(ATK_DMG_RANGE);
        if (target != null)
        {
            GiveDamage(target, AttackDmg);
        }
    }

    void MakeMovement()
    {
        // With no parent, the pawn issues no movement and no move animation.
        if (script == null)
        {
            return;
        }
        CreatureModel slimeModel = script.model;
        // The pawn chases the parent only while the parent is escaped and alive; otherwise it
        // moves toward the nearest target.
        if (slimeModel.state == CreatureState.ESCAPE && slimeModel.hp > 0)
        {
            model.MoveToMovable(script.movable);
        }
        else
        {
            MoveToNearest();
        }
        animScript.OnMove();
    }

    protected override void StopMovement()
    {
        movable.StopMoving();
        animScript.OnStop();
    }

    bool IsMovable()
    {
        // A running motion delay is advanced here and blocks all action until it finishes.
        if (motionDelayTimer.started)
        {
            motionDelayTimer.RunTimer();
            return false;
        }
        // The sacrifice pawn halts every tick and never moves or attacks.
        if (CheckIfSacrifice())
        {
            StopMovement();
            return false;
        }
        if (IsAttacking())
        {
            return false;
        }

        return true;
    }

    bool IsAttacking()
    {
        bool result = false;
        result = animScript.IsAttacking();
        return result;
    }

    public override bool OnAfterSuppressed()
    {
        return true;
    }

    public override string GetSoundSrc(string key)
    {
        string src;
        if (script.model.metaInfo.soundTable.TryGetValue(key, out src))
        {
            return src;
        }
        return string.Empty;
    }
}
