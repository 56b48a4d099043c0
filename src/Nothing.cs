/*
 * A creature with no shape of its own. When its counter runs out it breaks out in its first form
 * (LV1) and hunts the staff (AttackCommand_nothing strikes all around it), mending itself all the
 * while (NothingPassive, Heal). After lv1Time it curls into an egg (EGG) that takes little damage,
 * and after eggTime it hatches into its last form (LV2): a sweep in front (normal), a blow on all
 * around (strike), or a spear thrust that pins whoever stands in front and strikes them
 * (SetLv2SpearBindTargets, GiveDamageLv2SpearAttack, EndSpearAttack). The worker forms
 * (WORKER_ROOM, WORKER_ESCAPE) hide every animator node of it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the breakout as a small state machine driven by UniqueEscape. One formTimer counts lv1Time
/// in LV1 and then eggTime in EGG, and each expiry moves the creature one form on. On each tick
/// outside the egg and outside an attack, it picks the nearest hostile in its passage and keeps an
/// AttackCommand_nothing on that unit; in LV2 it also starts a pattern once that unit is within
/// lv2Range. The attacking flag stays set until GiveDamageLv2NormalAttack,
/// GiveDamageLv2StrikeAttack or EndSpearAttack clears it through EndLv2Attack. ParamInit puts it
/// back in LV1 with no buff at stage start and on return.
/// </summary>
public class Nothing : CreatureBase
{
    public enum NothingForm
    {
        WORKER_ROOM,
        WORKER_ESCAPE,
        LV1,
        EGG,
        LV2
    }

    private const float lv1Time = 90f;
    private const float eggTime = 30f;
    /// <summary>
    /// Share of each hit the egg keeps: OnTakeDamage adds back the other 70% of the value, so a
    /// 20-point hit in EGG costs 6 hp.
    /// </summary>
    private const float eggDamageFactor = 0.3f;
    private const float healValue = 2f;
    /// <summary>
    /// Reach of the front sweep, and also the distance at which UniqueEscape starts any LV2
    /// pattern; the strike (4) and spear (8) can then reach units beyond the one that triggered it.
    /// </summary>
    private const float lv2Range = 3f;
    private const float strikeRange = 4f;
    private const float spearRange = 8f;
    /// <summary>
    /// Shared static templates; Strike hands each target damage.Copy() rather than these instances.
    /// </summary>
    private static DamageInfo lv2NormalDamage = new DamageInfo(RwbpType.R, 25, 35);
    private static DamageInfo lv2StrikeDamage = new DamageInfo(RwbpType.R, 30, 40);
    private static DamageInfo lv2SpearDamage = new DamageInfo(RwbpType.R, 40, 50);

    public NothingForm currentForm = NothingForm.LV1;

    private NothingAnim animScript;
    private bool attacking;
    /// <summary>
    /// Serves both timed stages: Escape starts it for lv1Time and BecomeEgg restarts it for
    /// eggTime. In LV2 neither branch in UniqueEscape matches, so it changes form no further.
    /// </summary>
    private Timer formTimer = new Timer();
    /// <summary>
    /// Set by SetLv2SpearBindTargets, read by GiveDamageLv2SpearAttack, and emptied by
    /// EndSpearAttack, ParamInit and OnSuppressed.
    /// </summary>
    private List<UnitModel> spearTargets = new List<UnitModel>();

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        // The cast gives null for any other animator type; every later use checks for null, and
        // the creature then fights without animation.
        animScript = unit.animTarget as NothingAnim;
        if (animScript != null)
        {
            animScript.SetModel(model);
            animScript.ChangeForm(currentForm);
        }
    }

    public override void ParamInit()
    {
        base.ParamInit();
        attacking = false;
        formTimer.StopTimer();
        spearTargets.Clear();
        ChangeForm(NothingForm.LV1);
        // Ends the NothingPassive that Escape added, so healing stops after a reset.
        model.RemoveUnitBuf(model.GetUnitBufByType(UnitBufType.NOTHING_PASSIVE));
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        ParamInit();
    }

    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);
        // Only a BAD result lowers the qliphoth counter; other feeling states leave it unchanged.
        if (model.GetFeelingState() == CreatureFeelingState.BAD)
        {
            model.SubQliphothCounter();
        }
    }

    public override void ActivateQliphothCounter()
    {
        base.ActivateQliphothCounter();
        Escape();
    }

    public override void Escape()
    {
        model.Escape();
        ChangeForm(NothingForm.LV1);
        // Each call adds a fresh NothingPassive, and the lv1Time countdown starts at the moment of
        // breakout.
        model.AddUnitBuf(new NothingPassive(this));
        formTimer.StartTimer(lv1Time);
    }

    private void ChangeForm(NothingForm form)
    {
        currentForm = form;
        if (animScript != null)
        {
            animScript.ChangeForm(form);
        }
    }

    /// <summary>
    /// While the form's own attack plays, the attack command waits.
    /// </summary>
    public bool IsAttacking()
    {
        return attacking;
    }

    /// <summary>
    /// NothingPassive's tick: the creature mends while loose.
    /// </summary>
    public void Heal()
    {
        // Heals only while escaped and alive. For example, 99 of 100 hp becomes 100, not 101.
        if (model.IsEscapedOnlyEscape() && model.hp > 0f)
        {
            model.hp = Mathf.Min(model.maxHp, model.hp + healValue);
        }
    }

    public override float GetDamageFactor(UnitModel target, DamageInfo damage)
    {
        // Returns 1.5 in LV2 and 1 in every other form, whatever target or damage is given.
        return currentForm == NothingForm.LV2 ? 1.5f : 1f;
    }

    public override bool CanTakeDamage(UnitModel attacker, DamageInfo dmg)
    {
        // Only WORKER_ROOM refuses damage; WORKER_ESCAPE and the fighting forms can all be hit.
        return currentForm != NothingForm.WORKER_ROOM;
    }

    public override void OnTakeDamage(UnitModel actor, DamageInfo dmg, float value)
    {
        base.OnTakeDamage(actor, dmg, value);
        // While hp is still above zero, adds back 70% of value, capped at maxHp; a hit that leaves
        // hp at zero or below gets nothing back.
        if (currentForm == NothingForm.EGG && model.hp > 0f)
        {
            // The shell takes most of the blow.
            model.hp = Mathf.Min(model.maxHp, model.hp + value * (1f - eggDamageFactor));
        }
    }

    public override void UniqueEscape()
    {
        base.UniqueEscape();
        // The form check runs first, so the tick that turns LV1 into EGG then returns at the egg
        // check below.
        if (formTimer.RunTimer())
        {
            if (currentForm == NothingForm.LV1)
            {
                BecomeEgg();
            }
            else if (currentForm == NothingForm.EGG)
            {
                Hatch();
            }
        }
        // The egg only waits, and during an LV2 pattern no new target or attack is chosen until
        // attacking is cleared.
        if (currentForm == NothingForm.EGG || attacking)
        {
            return;
        }
        UnitModel target = FindTarget();
        if (target == null)
        {
            // Roams only when idle, so a running command or walk is not replaced by a new roaming
            // point on every tick.
            if (model.GetCurrentCommand() == null && !movable.IsMoving())
            {
                model.MoveToNode(MapGraph.instance.GetCreatureRoamingPoint());
            }
            return;
        }
        // The running command is kept, so a nearer unit found later is not passed to it.
        if (!(model.GetCurrentCommand() is AttackCommand_nothing))
        {
            model.AttackTarget(new AttackCommand_nothing(target));
        }
        if (currentForm == NothingForm.LV2 && MovableObjectNode.GetDistance(movable, target.GetMovableNode()) <= lv2Range)
        {
            StartLv2Attack(target);
        }
    }

    /// <summary>
    /// Returns the nearest living, targetable hostile among the units entered in its passage. A tie
    /// keeps the first one found, because only a strictly smaller distance replaces it. Returns
    /// null outside a passage or when no unit qualifies.
    /// </summary>
    private UnitModel FindTarget()
    {
        PassageObjectModel passage = currentPassage;
        if (passage == null)
        {
            return null;
        }
        UnitModel best = null;
        float bestDist = float.MaxValue;
        foreach (MovableObjectNode node in passage.GetEnteredTargets(movable))
        {
            UnitModel unit = node.GetUnit();
            if (unit == null || unit.hp <= 0f || !unit.IsAttackTargetable() || !model.IsHostile(unit))
            {
                continue;
            }
            float dist = MovableObjectNode.GetDistance(movable, node);
            if (dist < bestDist)
            {
                best = unit;
                bestDist = dist;
            }
        }
        return best;
    }

    private void BecomeEgg()
    {
        model.ClearCommand();
        movable.StopMoving();
        ChangeForm(NothingForm.EGG);
        formTimer.StartTimer(eggTime);
        MakeSound("egg");
    }

    private void Hatch()
    {
        ChangeForm(NothingForm.LV2);
        // Hatching restores full hp, erasing damage taken in LV1 and as an egg.
        model.hp = model.maxHp;
        if (animScript != null)
        {
            animScript.PlayChangeEffectAnimation();
        }
        MakeSound("change");
    }

    private void StartLv2Attack(UnitModel target)
    {
        attacking = true;
        movable.StopMoving();
        // Faces the target by screen x; a target at the same x turns it RIGHT.
        movable.SetDirection(target.GetCurrentViewPosition().x < movable.GetCurrentViewPosition().x ? UnitDirection.LEFT : UnitDirection.RIGHT);
        // The int overload excludes 3, so patterns 0, 1 and 2 (sweep, strike, spear) are equally
        // likely.
        int pattern = Random.Range(0, 3);
        if (animScript == null)
        {
            if (pattern == 0)
            {
                GiveDamageLv2NormalAttack();
            }
            else if (pattern == 1)
            {
                GiveDamageLv2StrikeAttack();
            }
            else
            {
                SetLv2SpearBindTargets();
                GiveDamageLv2SpearAttack();
                EndSpearAttack();
            }
            return;
        }
        // Here the animator is only started; attacking stays true until one of the public damage
        // or end methods runs.
        if (pattern == 0)
        {
            animScript.AttackLv2();
        }
        else if (pattern == 1)
        {
            animScript.AttackLv2Strike();
        }
        else
        {
            animScript.PrepareSpear();
        }
    }

    /// <summary>
    /// The hostile units in its corridor within range, in front only if frontOnly.
    /// </summary>
    private List<UnitModel> GetTargetsInRange(float range, bool frontOnly)
    {
        List<UnitModel> result = new List<UnitModel>();
        PassageObjectModel passage = currentPassage;
        if (passage == null)
        {
            return result;
        }
        float x = movable.GetCurrentViewPosition().x;
        bool right = movable.GetDirection() == UnitDirection.RIGHT;
        foreach (MovableObjectNode node in passage.GetEnteredTargets(movable))
        {
            UnitModel unit = node.GetUnit();
            // The Contains check means a unit listed twice is hit only once.
            if (unit == null || result.Contains(unit) || unit.hp <= 0f || !unit.IsAttackTargetable() || !model.IsHostile(unit))
            {
                continue;
            }
            float dx = node.GetCurrentViewPosition().x - x;
            // Distance is horizontal only, and a unit at dx 0 counts as in front. Facing RIGHT
            // from x 10 with range 3, a unit at 12 passes, while units at 8 and 14 are dropped.
            if (Mathf.Abs(dx) > range || (frontOnly && dx != 0f && (dx > 0f) != right))
            {
                continue;
            }
            result.Add(unit);
        }
        return result;
    }

    private void Strike(List<UnitModel> targets, DamageInfo damage)
    {
        foreach (UnitModel unit in targets)
        {
            unit.TakeDamage(model, damage.Copy());
            DamageParticleEffect.Invoker(unit, damage.type, model);
        }
    }

    public void GiveDamageLv2NormalAttack()
    {
        Strike(GetTargetsInRange(lv2Range, true), lv2NormalDamage);
        EndLv2Attack("Attack");
    }

    public void GiveDamageLv2StrikeAttack()
    {
        Strike(GetTargetsInRange(strikeRange, false), lv2StrikeDamage);
        EndLv2Attack("Strike");
    }

    /// <summary>
    /// The spear is ready: whoever stands in front within its reach is pinned.
    /// </summary>
    public void SetLv2SpearBindTargets()
    {
        // Targets are fixed at this moment; the list is replaced, not appended to.
        spearTargets = GetTargetsInRange(spearRange, true);
        foreach (UnitModel unit in spearTargets)
        {
            unit.SetMoveDelay(1f);
        }
    }

    public void GiveDamageLv2SpearAttack()
    {
        List<UnitModel> targets = new List<UnitModel>();
        foreach (UnitModel unit in spearTargets)
        {
            // Re-checks each pinned unit, since it may have died or become untargetable between
            // binding and the thrust.
            if (unit.hp > 0f && unit.IsAttackTargetable())
            {
                targets.Add(unit);
            }
        }
        Strike(targets, lv2SpearDamage);
    }

    public void EndSpearAttack()
    {
        spearTargets.Clear();
        // The spear's attack ends here rather than in GiveDamageLv2SpearAttack, so attacking stays
        // set until the thrust sequence is closed.
        EndLv2Attack("PrepareSpearAttack");
    }

    private void EndLv2Attack(string animBool)
    {
        attacking = false;
        if (animScript != null && animScript.Lv2Node != null)
        {
            // Clears the bool that holds the finished pattern: "Attack", "Strike" or
            // "PrepareSpearAttack".
            animScript.Lv2Node.SetBool(animBool, false);
        }
    }

    public override void OnSuppressed()
    {
        base.OnSuppressed();
        // Clears the pattern state so a suppression mid-attack leaves no stale flag or pinned
        // targets.
        attacking = false;
        formTimer.StopTimer();
        spearTargets.Clear();
        model.RemoveUnitBuf(model.GetUnitBufByType(UnitBufType.NOTHING_PASSIVE));
        if (animScript != null)
        {
            animScript.PlayDeadMotion();
        }
    }

    public override void OnReturn()
    {
        base.OnReturn();
        if (animScript != null)
        {
            animScript.PlayRevivalMotion();
        }
        // After the revival motion, ParamInit returns it to LV1 with no buff and a stopped timer.
        ParamInit();
    }
}
