/*
 * A creature that breaks out when its counter runs out: it first plays its break-out in the room
 * (BunnyAnim.OnEscape), and only when that ends (OnEscapeSuccess) is it loose. Loose, it runs
 * between roaming points and mauls the workers it reaches: the blow lands on the animation's
 * damage moment (OnAttackDamageTimeCalled) and the attack ends with OnAttackEnd.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bunny : CreatureBase
{
    private const float attackRange = 2f;
    private const float attackDmgMin = 6f;
    private const float attackDmgMax = 9f;

    private BunnyAnim animScript;
    /// <summary>
    /// Set when the counter runs out and cleared by OnEscapeSuccess, so a second activation does
    /// not start the break-out again, and a stray OnEscapeSuccess with no break-out pending does
    /// nothing.
    /// </summary>
    private bool breakingOut;
    /// <summary>
    /// While true, UniqueEscape picks no new target and does not roam; OnAttackEnd, OnSuppressed
    /// and ParamInit clear it.
    /// </summary>
    private bool attacking;
    /// <summary>
    /// Held from the start of the attack to the damage moment, which the animation may call later,
    /// so that the blow goes to the worker that was chosen.
    /// </summary>
    private WorkerModel attackTarget;

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript = unit.animTarget as BunnyAnim;
        if (animScript != null)
        {
            animScript.SetScript(this);
        }
    }

    /// <summary>
    /// Clears the break-out and attack state so that a creature restarted or returned in the middle
    /// of either starts over; OnStageStart and OnReturn both call it.
    /// </summary>
    public override void ParamInit()
    {
        base.ParamInit();
        breakingOut = false;
        attacking = false;
        attackTarget = null;
        if (animScript != null)
        {
            animScript.Init();
        }
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        ParamInit();
    }

    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);
        // Only a work ending in the BAD feeling state lowers the counter.
        if (model.GetFeelingState() == CreatureFeelingState.BAD)
        {
            model.SubQliphothCounter();
        }
    }

    public override void ActivateQliphothCounter()
    {
        base.ActivateQliphothCounter();
        if (breakingOut || model.IsEscaped())
        {
            return;
        }
        breakingOut = true;
        if (animScript != null)
        {
            animScript.OnEscape();
        }
        else
        {
            // With no animation script, the break-out ends at once and the creature is loose in
            // the same call.
            OnEscapeSuccess();
        }
    }

    /// <summary>
    /// The break-out in the room is over: the creature is loose.
    /// </summary>
    public void OnEscapeSuccess()
    {
        if (!breakingOut)
        {
            return;
        }
        breakingOut = false;
        model.Escape();
        Roam();
    }

    public override float GetRadius()
    {
        return attackRange;
    }

    public override void UniqueEscape()
    {
        base.UniqueEscape();
        if (attacking)
        {
            return;
        }
        List<WorkerModel> near = model.CheckNearWorkerEncounting();
        if (near.Count > 0)
        {
            // The first worker in the near list becomes the target.
            attackTarget = near[0];
            model.ClearCommand();
            movable.StopMoving();
            // Faces the target: left when the target's x is smaller, otherwise right, so a target
            // at the same x is faced to the right.
            movable.SetDirection(attackTarget.GetCurrentViewPosition().x < movable.GetCurrentViewPosition().x ? UnitDirection.LEFT : UnitDirection.RIGHT);
            attacking = true;
            if (animScript != null)
            {
                animScript.OnAttackStart();
            }
            else
            {
                // With no animation, the blow and the end of the attack come in the same tick.
                OnAttackDamageTimeCalled();
                OnAttackEnd();
            }
        }
        else if (!movable.IsMoving())
        {
            // Once it stops with no worker near, it is sent to another roaming point, so it keeps
            // running while loose.
            Roam();
        }
    }

    private void Roam()
    {
        model.MoveToNode(MapGraph.instance.GetCreatureRoamingPoint());
    }

    public void OnAttackDamageTimeCalled()
    {
        if (attackTarget == null || attackTarget.IsDead())
        {
            return;
        }
        // The distance is checked again at the damage moment: a target more than 2 units off by
        // then is missed.
        if (MovableObjectNode.GetDistance(movable, attackTarget.GetMovableNode()) <= attackRange)
        {
            attackTarget.TakeDamage(model, new DamageInfo(RwbpType.R, attackDmgMin, attackDmgMax));
            DamageParticleEffect.Invoker(attackTarget, RwbpType.R, model);
        }
    }

    public void OnAttackEnd()
    {
        attacking = false;
        attackTarget = null;
    }

    public override void OnSuppressed()
    {
        base.OnSuppressed();
        // Clears the attack so that no blow lands after suppression.
        attacking = false;
        attackTarget = null;
        if (animScript != null)
        {
            animScript.PlayDeadMotion();
        }
    }

    public override void OnReturn()
    {
        base.OnReturn();
        ParamInit();
    }
}
