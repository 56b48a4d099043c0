/*
 * A little bird that punishes. A work that leaves it in a bad mood lowers its counter; at zero it
 * leaves its perch and flies after the staff, pecking the workers it reaches (the blow lands at
 * GiveDamage, the attack ends at EndAttack). Struck, it turns mad for madTime and pecks harder.
 * It is one of the three birds that gather into the great bird (BossBird): sent to the gate
 * (MakeMoveToGate) it flies there and hides once arrived.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A work in a bad mood lowers the counter, and ActivateQliphothCounter makes the bird escape. Each
/// UniqueEscape step then either pecks the first worker near it or, when it stands still, roams to
/// a new point. The attacking flag keeps the bird on one target until EndAttack clears it. With an
/// animator only the Attack trigger is set, so GiveDamage and EndAttack must be called from outside
/// this class. Without one, both run at once. Every state but NORMAL of otherBirdState stops
/// roaming, attacks, damage, targeting and suppression until OnBossSuppressed sets it back.
/// </summary>
public class SmallBird : BirdCreatureBase, IBirdControl
{
    /// <summary>
    /// The same 1.5 is the radius GetRadius reports and the farthest a target may stand when the
    /// blow lands in GiveDamage.
    /// </summary>
    private const float attackRange = 1.5f;
    private const float madTime = 10f;
    private const float gateSpeed = 2f;
    /// <summary>
    /// These are shared templates. GiveDamage passes TakeDamage the result of Copy, not these
    /// objects.
    /// </summary>
    private static DamageInfo peckDamage = new DamageInfo(RwbpType.R, 2, 4);
    private static DamageInfo madPeckDamage = new DamageInfo(RwbpType.R, 4, 7);

    private SmallBirdAnim animScript;
    private BossBird boss;
    private BossBird.OtherBirdState otherBirdState = BossBird.OtherBirdState.NORMAL;
    private bool bossActivated;
    private bool attacking;
    private WorkerModel attackTarget;
    /// <summary>
    /// While this timer is started, pecks use madPeckDamage. Every new blow from a worker restarts
    /// it, so the spell lasts ten seconds after the last blow.
    /// </summary>
    private Timer madTimer = new Timer();

    public BossBird.OtherBirdState OtherBirdState
    {
        get { return otherBirdState; }
    }

    public void SetBoss(BossBird boss)
    {
        this.boss = boss;
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript = unit.animTarget as SmallBirdAnim;
        if (animScript != null)
        {
            animScript.SetScript(this);
        }
    }

    public override void ParamInit()
    {
        base.ParamInit();
        attacking = false;
        attackTarget = null;
        bossActivated = false;
        otherBirdState = BossBird.OtherBirdState.NORMAL;
        madTimer.StopTimer();
        // This resets the gateSpeed of 2 that MakeMoveToGate sets.
        model.movementScale = 1f;
        if (animScript != null)
        {
            animScript.Init();
        }
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        ParamInit();
        if (animScript != null)
        {
            animScript.OnStageStart();
        }
    }

    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);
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
        // This guard makes a second Escape do nothing, for example when MakeMoveToGate runs on a
        // bird that has already escaped.
        if (model.IsEscapedOnlyEscape())
        {
            return;
        }
        model.Escape();
        if (animScript != null)
        {
            animScript.OnEscape();
        }
        Roam();
        if (boss != null)
        {
            // The boss hears of each escape only when SetBoss has given this bird one.
            boss.OnBirdEscape(null, this, null);
        }
    }

    private void Roam()
    {
        if (otherBirdState == BossBird.OtherBirdState.NORMAL)
        {
            model.MoveToNode(MapGraph.instance.GetCreatureRoamingPoint());
        }
    }

    public override float GetRadius()
    {
        return attackRange;
    }

    public override void UniqueEscape()
    {
        base.UniqueEscape();
        // While the bird is gathering, this method does nothing. Its flight to the gate goes on
        // through the move command alone.
        if (otherBirdState != BossBird.OtherBirdState.NORMAL)
        {
            return;
        }
        if (madTimer.RunTimer())
        {
            if (animScript != null)
            {
                animScript.OnMadReteurn();
            }
        }
        if (attacking)
        {
            return;
        }
        // Only the first worker in the list is attacked.
        List<WorkerModel> near = model.CheckNearWorkerEncounting();
        if (near.Count > 0)
        {
            attackTarget = near[0];
            attacking = true;
            model.ClearCommand();
            movable.StopMoving();
            // The bird turns toward the target. For example, a target at x 3 and a bird at x 5
            // give LEFT.
            movable.SetDirection(attackTarget.GetCurrentViewPosition().x < movable.GetCurrentViewPosition().x ? UnitDirection.LEFT : UnitDirection.RIGHT);
            if (animScript != null)
            {
                animScript.animator.SetTrigger("Attack");
            }
            else
            {
                GiveDamage();
                EndAttack();
            }
        }
        else if (!movable.IsMoving())
        {
            Roam();
        }
    }

    /// <summary>
    /// Struck by a worker, the bird turns mad.
    /// </summary>
    public override void OnTakeDamage(UnitModel actor, DamageInfo dmg, float value)
    {
        base.OnTakeDamage(actor, dmg, value);
        // Only blows from workers count, and only while the bird is still alive, so a killing blow
        // does not start a mad spell.
        if (actor is WorkerModel && model.hp > 0f)
        {
            // OnMadStart plays only on the first blow of a spell. Later blows only restart the
            // timer and replay MadEffect.
            if (!madTimer.started && animScript != null)
            {
                animScript.OnMadStart();
            }
            madTimer.StartTimer(madTime);
            if (animScript != null)
            {
                animScript.MadEffect();
            }
        }
    }

    public void GiveDamage()
    {
        // The target is checked again when the blow lands, because it may have died or walked out
        // of range during the animation.
        if (attackTarget == null || attackTarget.IsDead() || MovableObjectNode.GetDistance(movable, attackTarget.GetMovableNode()) > attackRange)
        {
            return;
        }
        DamageInfo damage = (madTimer.started ? madPeckDamage : peckDamage).Copy();
        attackTarget.TakeDamage(model, damage);
        DamageParticleEffect.Invoker(attackTarget, damage.type, model);
    }

    public void EndAttack()
    {
        attacking = false;
        attackTarget = null;
    }

    public override bool IsAttackTargetable()
    {
        return otherBirdState == BossBird.OtherBirdState.NORMAL && base.IsAttackTargetable();
    }

    public override bool CanTakeDamage(UnitModel attacker, DamageInfo dmg)
    {
        return otherBirdState == BossBird.OtherBirdState.NORMAL;
    }

    public override bool IsSuppressable()
    {
        return otherBirdState == BossBird.OtherBirdState.NORMAL && base.IsSuppressable();
    }

    public override bool IsAutoSuppressable()
    {
        return otherBirdState == BossBird.OtherBirdState.NORMAL && base.IsAutoSuppressable();
    }

    public override void OnSuppressed()
    {
        base.OnSuppressed();
        attacking = false;
        attackTarget = null;
        madTimer.StopTimer();
    }

    public override void OnReturn()
    {
        base.OnReturn();
        ParamInit();
    }

    public override bool OnOpenCollectionWindow()
    {
        if (bossActivated && boss != null)
        {
            boss.OpenBossBirdCollection();
        }
        // Once the boss is active, the boss's collection opens instead and this window is refused.
        return !bossActivated;
    }

    #region gathering

    public void MakeMoveToGate(MapNode dest)
    {
        // The state is set before the active check, so even a hidden bird is marked as gathering
        // and stays shielded.
        otherBirdState = BossBird.OtherBirdState.MOVETOGATE;
        if (!Unit.gameObject.activeInHierarchy)
        {
            return;
        }
        attacking = false;
        if (!model.IsEscapedOnlyEscape())
        {
            // A bird still in its room has its counter set to zero and escapes first, so it leaves
            // the room to fly to the gate.
            model.SetQliphothCounter(0);
            Escape();
        }
        model.movementScale = gateSpeed;
        model.MoveToNode(dest);
        // OnArrivedAndHide is attached only when MoveToNode left a MoveCreatureCommand as the
        // current command. Otherwise the bird never reports its arrival.
        MoveCreatureCommand move = model.GetCurrentCommand() as MoveCreatureCommand;
        if (move != null)
        {
            move.SetEndCommand(OnArrivedAndHide);
        }
        model.ForcelyCancelSuppress();
    }

    public void OnArrivedAndHide()
    {
        // This needs SetBoss to have run, because boss is used without a check.
        boss.OnBirdArrived(this);
        Unit.gameObject.SetActive(false);
        model.GetMovableNode().SetActive(false);
    }

    public void OnBossActivate()
    {
        bossActivated = true;
    }

    public void OnBossSuppressed()
    {
        // The state goes back to NORMAL before Suppressed runs, so the suppression takes effect
        // the way it does for an ordinary bird.
        otherBirdState = BossBird.OtherBirdState.NORMAL;
        bossActivated = false;
        model.movementScale = 1f;
        model.Suppressed();
        Unit.gameObject.SetActive(true);
        model.GetMovableNode().SetActive(true);
    }

    public void OnGateSuppressed()
    {
        OnBossSuppressed();
    }

    #endregion
}
