/*
 * A child creature spawned by a SlimeGirl parent that, while escaped, first travels to that parent
 * and only fights once it has reached it. UniqueEscape runs each tick. When the creature shares a
 * passage, edge or node with the parent, it sets join, stops and calls the parent's OnJoin. After
 * that it targets nearby units, closes to attack range and starts the attack animation. Damage
 * lands later, when the animation calls OnAttackDamageTimeCalled. The parent script is resolved in
 * OnViewInit and then dereferenced by escape, suppression and sound lookups, so OnViewInit has to
 * run first.
 */
using UnityEngine;

public class SlimeLover : SlimeCreature
{
    private const float RECOGNIZE_RANGE = 15f;
    private const float ATTACK_RANGE = 2f;
    private const float ATK_DMG_RANGE = 2.5f;
    private const float SPEED = 3f;
    private const int MAX_HP = 800;
    const string RISK_LEVEL = "WAW";
    const string CODE_ID = "D-01-106-1";
    const string DEFENSE_ID = "2";
    private const int _atkDmgMin = 12;
    private const int _atkDmgMax = 20;
    private const RwbpType _atkDmgType = RwbpType.B;

    UnitModel _attackTarget;
    bool join;
    SlimeGirl script;
    SlimeLoverAnim _animScript;

    /// <summary>
    /// A new DamageInfo of type B with a 12 to 20 range is built on every read.
    /// </summary>
    static DamageInfo AttackDmg => new DamageInfo(RwbpType.B, _atkDmgMin, _atkDmgMax);

    public UnitModel AttackTarget { get => _attackTarget; private set => _attackTarget = value; }

    ChildCreatureModel Model => model as ChildCreatureModel;
    /// <summary>
    /// Caches the cast of Unit.animTarget on first use. If the cast yields null, the lookup is
    /// repeated on the next access.
    /// </summary>
    public SlimeLoverAnim animScript
    {
        get
        {
            if (_animScript == null)
            {
                _animScript = Unit.animTarget as SlimeLoverAnim;
            }
            return _animScript;
        }
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript.SetScript(this);
        // The parent SlimeGirl is reached through the child model; join checks, movement,
        // OnSuppressed and GetSoundSrc all use this reference.
        script = Model.parent.script as SlimeGirl;
        Model.SetDefenseId(DEFENSE_ID);
        Model.baseMaxHp = MAX_HP;
        // hp is copied after baseMaxHp is assigned, so the creature starts at the full 800.
        model.hp = model.baseMaxHp;
        Model.SetSpeed(SPEED);
    }

    public override string GetRiskLevel()
    {
        return RISK_LEVEL;
    }

    public override void OnSuppressed()
    {
        base.OnSuppressed();
        animScript.OnDie();
        // Reports this creature's death to the parent SlimeGirl.
        script.OnLoverCreatureDie();
    }

    /// <summary>
    /// Lets other code kill the creature by zeroing hp before running suppression.
    /// </summary>
    public void OnSlimeDie()
    {
        model.hp = 0;
        model.Suppressed();
    }

    public override void OnAttackDamageTimeCalled()
    {
        base.OnAttackDamageTimeCalled();
        // The target is picked again at damage time within 2.5, which is wider than the 2 used to
        // start the swing. A unit that moved back slightly during the animation is still hit.
        UnitModel target = GetNearest(ATK_DMG_RANGE);
        if (target != null)
        {
            AttackTarget = target;
            GiveDamage(target, AttackDmg);
            // Clearing the target once its hp reaches zero or below makes the next tick search
            // again.
            if (target.hp <= 0)
            {
                AttackTarget = null;
            }
        }
    }

    public override void UniqueEscape()
    {
        // Does nothing unless the creature is escaped and still alive.
        if (model.state != CreatureState.ESCAPE || model.hp <= 0)
        {
            return;
        }

        base.UniqueEscape();
        
        // Only the first non-null location of this creature is compared with the parent's, in the
        // order passage, edge, node. For example, while in a passage, a shared edge is not
        // checked.
        if (!join && script != null)
        {
            if (currentPassage != null)
            {
                if (script.currentPassage == currentPassage)
                {
                    join = true;
                }
            }
            else if (movable.currentEdge != null)
            {
                if (script.movable.currentEdge == movable.currentEdge)
                {
                    join = true;
                }
            }
            else if (movable.currentNode != null)
            {
                if (script.movable.currentNode == movable.currentNode)
                {
                    join = true;
                }
            }
            // join is never reset here, so the stop and the OnJoin call happen on a single tick
            // only.
            if (join)
            {
                StopMovement();
                script.OnJoin();
            }
        }

        if (!IsMovable())
        {
            StopMovement();
            return;
        }

        UnitModel target = GetNearest(RECOGNIZE_RANGE, false);
        // Before join, a found target is ignored and the creature keeps moving. A new movement is
        // issued only when it is not already moving.
        if (target == null || !join)
        {
            AttackTarget = null;
            if (!movable.IsMoving())
            {
                MakeMovement();
            }
        }
        else
        {
            AttackTarget = target;
            if (IsInRange(target, ATTACK_RANGE))
            {
                PrepareAttack(target);
                AttackStart();
            }
            else
            {
                // Out of attack range: walk toward the target's node and try again next tick.
                model.MoveToMovable(target.GetMovableNode());
            }
        }
    }

    void AttackStart()
    {
        animScript.OnAttackStart();
    }

    void MakeMovement()
    {
        // Before join, the creature heads to the parent while the parent is escaped with hp above
        // zero. Otherwise it falls back to MoveToNearest.
        if (!join && script != null)
        {
            CreatureModel slimeModel = script.model;
            if (slimeModel.state == CreatureState.ESCAPE && slimeModel.hp > 0)
            {
                model.MoveToMovable(script.movable);
                animScript.OnMove();
                return;
            }
        }
        MoveToNearest();
        animScript.OnMove();
    }

    protected override void StopMovement()
    {
        movable.StopMoving();
        animScript.OnStop();
    }

    /// <summary>
    /// A running motion delay is advanced here and blocks movement until it finishes. An attack
    /// animation in progress also blocks movement.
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
        // Sounds come from the parent's meta sound table. A missing key yields an empty string.
        if (script.model.metaInfo.soundTable.TryGetValue(key, out src))
        {
            return src;
        }
        return string.Empty;
    }
}
