/*
 * A mercenary in a red hood. Her fourth work is a request (HasUniqueCommandAction): the player
 * points her at an escaped creature (RedHoodRequestUI), and she leaves her room next to it and
 * hunts it down: axe blows (MELEE) that leave it bleeding (RedHoodBleedBuf), gunshots (RANGED) that
 * open the wounds, and at a distance a thrown axe (THROW). Once the creature lies beaten she goes
 * back to her room. Works that leave her in a bad mood lower her counter; at zero she goes on a
 * rampage (RedhoodRampageBuf), hunting the staff until she is beaten.
 */
using System.Collections.Generic;
using UnityEngine;

public class RedHood : CreatureBase
{
    public enum AttackType
    {
        MELEE,
        RANGED,
        THROW
    }

    private const float meleeRange = 2f;
    private const float rangedRange = 8f;
    private const float throwRange = 15f;
    private const int requestWorkType = 3;
    private static DamageInfo meleeDamage = new DamageInfo(RwbpType.R, 4, 6);
    private static DamageInfo rangedDamage = new DamageInfo(RwbpType.R, 2, 3);
    private static DamageInfo throwDamage = new DamageInfo(RwbpType.R, 5, 8);

    private RedHoodAnim animScript;
    private UnitModel target;
    private bool rampage;
    private bool attacking;
    private bool axeInHand = true;
    private AttackType currentAttack;
    private List<UnitModel> axeHit = new List<UnitModel>();

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript = unit.animTarget as RedHoodAnim;
        if (animScript != null)
        {
            animScript.SetScript(this);
        }
    }

    public override void ParamInit()
    {
        base.ParamInit();
        target = null;
        rampage = false;
        attacking = false;
        axeInHand = true;
        axeHit.Clear();
        if (animScript != null)
        {
            animScript.SetTarget(null);
            animScript.ResetAnim();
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
        if (model.GetFeelingState() == CreatureFeelingState.BAD)
        {
            model.SubQliphothCounter();
        }
    }

    #region request

    public override bool HasUniqueCommandAction(int workType)
    {
        if (workType != requestWorkType)
        {
            return false;
        }
        if (model.state == CreatureState.WAIT && animScript != null)
        {
            animScript.OpenRequestUI();
        }
        return true;
    }

    /// <summary>
    /// Whether target is a creature she can be sent after.
    /// </summary>
    public bool IsRequestable(UnitModel unit)
    {
        CreatureModel creature = unit as CreatureModel;
        return creature != null && creature != model && creature.IsEscapedOnlyEscape() && creature.IsAttackTargetable();
    }

    /// <summary>
    /// She takes the job: the creature is marked and she gets ready to leave.
    /// </summary>
    public void ExecuteRequest(UnitModel requested)
    {
        if (!IsRequestable(requested) || model.state != CreatureState.WAIT)
        {
            return;
        }
        SetTarget(requested);
        if (animScript != null)
        {
            animScript.ReadyForRequest();
        }
        else
        {
            OnReadyForEscape();
        }
    }

    /// <summary>
    /// She leaves her room: next to her target on a job, anywhere on a rampage.
    /// </summary>
    public void OnReadyForEscape()
    {
        model.Escape();
        if (target != null)
        {
            movable.Assign(target.GetMovableNode().GetSideMovableNode(Random.value < 0.5f ? UnitDirection.LEFT : UnitDirection.RIGHT, 1f));
        }
        else
        {
            model.SetCurrentNode(MapGraph.instance.GetCreatureRoamingPoint());
        }
    }

    #endregion

    public override void ActivateQliphothCounter()
    {
        base.ActivateQliphothCounter();
        if (model.IsEscaped())
        {
            return;
        }
        rampage = true;
        model.AddUnitBuf(new RedhoodRampageBuf(this));
        if (animScript != null)
        {
            animScript._angryParticle.SetActive(true);
            animScript._rampageParticle.SetActive(true);
            animScript.ReadyForRequest();
        }
        else
        {
            OnReadyForEscape();
        }
    }

    /// <summary>
    /// On a job she is no enemy of the staff: only on a rampage is she fought.
    /// </summary>
    public override bool HasUniqueFaction()
    {
        return !rampage;
    }

    public override bool IsAttackTargetable()
    {
        return rampage && base.IsAttackTargetable();
    }

    public override bool IsSuppressable()
    {
        return rampage && base.IsSuppressable();
    }

    public override bool IsAutoSuppressable()
    {
        return rampage && base.IsAutoSuppressable();
    }

    public override bool IsSensoredInPassage()
    {
        return rampage && base.IsSensoredInPassage();
    }

    public override bool HasEscapeUI()
    {
        return rampage;
    }

    private void SetTarget(UnitModel unit)
    {
        target = unit;
        if (animScript != null)
        {
            animScript.SetTarget(unit);
        }
    }

    private bool IsTargetValid()
    {
        if (target == null || target.hp <= 0f || !target.IsAttackTargetable())
        {
            return false;
        }
        WorkerModel worker = target as WorkerModel;
        return worker == null || !worker.IsDead();
    }

    public override void UniqueEscape()
    {
        base.UniqueEscape();
        if (attacking)
        {
            return;
        }
        if (!IsTargetValid())
        {
            if (!rampage)
            {
                // The job is done: she goes home.
                SetTarget(null);
                model.ReturnToRoom();
                return;
            }
            SetTarget(FindRampageTarget());
            if (target == null)
            {
                if (!movable.IsMoving())
                {
                    model.MoveToNode(MapGraph.instance.GetCreatureRoamingPoint());
                }
                return;
            }
        }
        float dist = target.GetMovableNode().currentPassage == currentPassage ? MovableObjectNode.GetDistance(movable, target.GetMovableNode()) : float.MaxValue;
        if (dist <= meleeRange)
        {
            StartAttack(AttackType.MELEE);
        }
        else if (dist <= rangedRange)
        {
            StartAttack(AttackType.RANGED);
        }
        else if (dist <= throwRange && axeInHand)
        {
            StartAttack(AttackType.THROW);
        }
        else if (!movable.IsMoving())
        {
            model.MoveToMovable(target.GetMovableNode());
        }
    }

    /// <summary>
    /// On a rampage: the nearest worker in her corridor, else any living worker.
    /// </summary>
    private UnitModel FindRampageTarget()
    {
        List<WorkerModel> near = model.GetNearWorkerEncounted();
        if (near.Count > 0)
        {
            return near[0];
        }
        PassageObjectModel passage = currentPassage;
        if (passage != null)
        {
            foreach (MovableObjectNode node in passage.GetEnteredTargets(movable))
            {
                WorkerModel worker = node.GetUnit() as WorkerModel;
                if (worker != null && !worker.IsDead() && worker.IsAttackTargetable())
                {
                    return worker;
                }
            }
        }
        foreach (AgentModel agent in AgentManager.instance.GetAgentList())
        {
            if (!agent.IsDead() && agent.IsAttackTargetable() && agent.GetMovableNode().GetPassage() != null)
            {
                return agent;
            }
        }
        return null;
    }

    private void StartAttack(AttackType type)
    {
        attacking = true;
        currentAttack = type;
        model.ClearCommand();
        movable.StopMoving();
        movable.SetDirection(target.GetCurrentViewPosition().x < movable.GetCurrentViewPosition().x ? UnitDirection.LEFT : UnitDirection.RIGHT);
        if (animScript != null)
        {
            animScript.OnStartAttack(type);
            return;
        }
        OnDamageTime();
        OnAttackAnimEnd();
    }

    /// <summary>
    /// The moment the attack lands.
    /// </summary>
    public void OnDamageTime()
    {
        if (!IsTargetValid())
        {
            return;
        }
        switch (currentAttack)
        {
            case AttackType.MELEE:
                Hit(target, meleeDamage);
                Bleed(target, false);
                break;
            case AttackType.RANGED:
                Hit(target, rangedDamage);
                Bleed(target, true);
                break;
            case AttackType.THROW:
                ThrowAxe();
                break;
        }
    }

    private void Hit(UnitModel unit, DamageInfo damage)
    {
        unit.TakeDamage(model, damage.Copy());
        DamageParticleEffect.Invoker(unit, damage.type, model);
    }

    /// <summary>
    /// A blow adds a bleeding wound; a shot opens the wounds there are.
    /// </summary>
    private void Bleed(UnitModel unit, bool ranged)
    {
        if (unit.hp <= 0f)
        {
            return;
        }
        RedHoodBleedBuf bleed = unit.GetUnitBufByType(UnitBufType.REDHOOD_BLEED) as RedHoodBleedBuf;
        if (bleed == null)
        {
            if (ranged)
            {
                return;
            }
            bleed = new RedHoodBleedBuf(this);
            unit.AddUnitBuf(bleed);
        }
        bleed.OnRedHoodAttacked(ranged);
    }

    private void ThrowAxe()
    {
        axeHit.Clear();
        MapNode dest = target.GetMovableNode().GetCurrentNode();
        if (dest == null)
        {
            dest = target.GetMovableNode().GetPassage() == null ? null : target.GetMovableNode().GetPassage().centerNode;
        }
        if (animScript == null || dest == null)
        {
            GiveAxeThrowingDamage(target);
            return;
        }
        axeInHand = false;
        animScript._axeRenderer.enabled = false;
        animScript.AxeScript.OnThrow(dest);
    }

    /// <summary>
    /// The thrown axe passes through unit; each is struck once per throw, and she never strikes
    /// herself.
    /// </summary>
    public void GiveAxeThrowingDamage(UnitModel unit)
    {
        if (unit == null || unit == model || axeHit.Contains(unit) || !unit.IsAttackTargetable())
        {
            return;
        }
        if (!rampage && unit is WorkerModel)
        {
            return;
        }
        axeHit.Add(unit);
        Hit(unit, throwDamage);
    }

    public void OnAxeRespawned()
    {
        axeInHand = true;
        if (animScript != null)
        {
            animScript._axeRenderer.enabled = true;
        }
    }

    public void OnAttackAnimEnd()
    {
        attacking = false;
    }

    public void MakeGunFlame(Transform pos)
    {
        MakingEffect("Effect/Creature/RedHood/RedHood_GunFlame", 1f, "gun", pos, 0);
    }

    public override void OnSuppressed()
    {
        base.OnSuppressed();
        attacking = false;
        SetTarget(null);
        model.RemoveUnitBuf(model.GetUnitBufByType(UnitBufType.REDHOOD_MAD));
    }

    public override void OnReturn()
    {
        base.OnReturn();
        model.RemoveUnitBuf(model.GetUnitBufByType(UnitBufType.REDHOOD_MAD));
        ParamInit();
    }
}
