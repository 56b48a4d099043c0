/*
 * A wolf that breaks out when its counter runs out: it turns into its monstrous body (the change
 * ends with OnReadyForEscape) under a moon over its department, and hunts the corridors. Its claws
 * strike one worker (NORMAL); now and then it swallows an agent whole (EAT, the agent held inside
 * by Uncontrollable_WolfEaten), howls so every worker of its department shakes (HOWLING), or
 * casts a sweep of claws around it (CASTING, the sweep landing at OnCastingReady). Once it has
 * eaten it makes its getaway home, tougher the while (WolfDefenseBuf); at home the swallowed come
 * out weakened. Beaten on the way, it lets them out whole, each with its gift (AddGift). Whoever
 * is still inside when the day ends dies.
 */
using System.Collections.Generic;
using UnityEngine;

public class BigBadWolf : CreatureBase
{
    public enum WolfAttackType
    {
        NORMAL,
        EAT,
        CASTING,
        HOWLING
    }

    private const float attackRange = 2f;
    private const float castRange = 6f;
    private const float howlCoolTime = 20f;
    private const float castCoolTime = 12f;
    private const int eatProb = 30;
    private const int maxEaten = 2;
    private const float getawayDefense = 0.5f;
    private static DamageInfo clawDamage = new DamageInfo(RwbpType.R, 6, 9);
    private static DamageInfo castDamage = new DamageInfo(RwbpType.R, 8, 12);
    private static DamageInfo howlDamage = new DamageInfo(RwbpType.W, 5, 8);

    private BigBadWolfAnim animScript;
    private bool attacking;
    private bool getaway;
    private WolfAttackType currentAttack;
    private WorkerModel attackTarget;
    private List<Uncontrollable_WolfEaten> eaten = new List<Uncontrollable_WolfEaten>();
    private Timer howlTimer = new Timer();
    private Timer castTimer = new Timer();

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript = unit.animTarget as BigBadWolfAnim;
        if (animScript != null)
        {
            animScript.SetScript(this);
        }
    }

    public override void ParamInit()
    {
        base.ParamInit();
        attacking = false;
        getaway = false;
        attackTarget = null;
        eaten.Clear();
        howlTimer.StopTimer();
        castTimer.StopTimer();
        model.RemoveUnitBuf(model.GetUnitBufByType(UnitBufType.WOLF_DEFENSE));
        if (animScript != null)
        {
            animScript.ResetAnim();
            animScript.SetEatenSprite(0);
            animScript.SetMoonState(false);
        }
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        ParamInit();
    }

    /// <summary>
    /// The day is over: whoever is still inside the wolf dies.
    /// </summary>
    public override void OnStageEnd()
    {
        base.OnStageEnd();
        foreach (Uncontrollable_WolfEaten prey in eaten)
        {
            prey.OnDieByWolf();
        }
        eaten.Clear();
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
        if (animScript != null)
        {
            animScript.OnEscape();
        }
        else
        {
            OnReadyForEscape();
        }
    }

    /// <summary>
    /// The change is over: the wolf is loose.
    /// </summary>
    public void OnReadyForEscape()
    {
        if (model.IsEscaped())
        {
            return;
        }
        model.Escape();
        if (animScript != null)
        {
            animScript.SetMoonActive();
        }
        howlTimer.StartTimer(howlCoolTime);
        castTimer.StartTimer(castCoolTime);
        Roam();
    }

    private void Roam()
    {
        model.MoveToNode(MapGraph.instance.GetCreatureRoamingPoint());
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
        if (getaway)
        {
            if (!movable.IsMoving() && model.GetCurrentNode() == model.GetRoomNode())
            {
                ArriveHome();
            }
            else if (!movable.IsMoving())
            {
                model.MoveToNode(model.GetRoomNode());
            }
            return;
        }
        howlTimer.RunTimer();
        castTimer.RunTimer();
        List<WorkerModel> near = model.CheckNearWorkerEncounting();
        if (!howlTimer.started)
        {
            howlTimer.StartTimer(howlCoolTime);
            StartAttack(WolfAttackType.HOWLING, null);
        }
        else if (near.Count > 0)
        {
            WorkerModel target = near[0];
            if (!castTimer.started)
            {
                castTimer.StartTimer(castCoolTime);
                StartAttack(WolfAttackType.CASTING, target);
            }
            else if (target is AgentModel && !target.invincible && eaten.Count < maxEaten && Prob(eatProb))
            {
                StartAttack(WolfAttackType.EAT, target);
            }
            else
            {
                StartAttack(WolfAttackType.NORMAL, target);
            }
        }
        else if (!movable.IsMoving())
        {
            Roam();
        }
    }

    private void StartAttack(WolfAttackType type, WorkerModel target)
    {
        currentAttack = type;
        attackTarget = target;
        if (type == WolfAttackType.HOWLING)
        {
            Howl();
            return;
        }
        attacking = true;
        model.ClearCommand();
        movable.StopMoving();
        movable.SetDirection(target.GetCurrentViewPosition().x < movable.GetCurrentViewPosition().x ? UnitDirection.LEFT : UnitDirection.RIGHT);
        if (animScript == null)
        {
            if (type == WolfAttackType.CASTING)
            {
                OnCastingReady();
            }
            else
            {
                OnDamage();
            }
            OnAttackEnd();
            return;
        }
        if (type == WolfAttackType.CASTING)
        {
            animScript.OnCastingTrigger();
        }
        else
        {
            animScript.OnAttack(type);
        }
    }

    /// <summary>
    /// Every worker of the wolf's department, wherever it is, hears the howl.
    /// </summary>
    private void Howl()
    {
        if (animScript != null)
        {
            animScript.Howling();
        }
        MakeSound("Howling");
        Sefira sefira = model.sefiraOrigin;
        if (sefira == null)
        {
            return;
        }
        foreach (PassageObjectModel passage in sefira.passageList)
        {
            foreach (MovableObjectNode node in passage.GetEnteredTargets())
            {
                WorkerModel worker = node.GetUnit() as WorkerModel;
                if (worker != null && !worker.IsDead())
                {
                    worker.TakeDamage(model, howlDamage.Copy());
                }
            }
        }
    }

    /// <summary>
    /// The blow of the attack under way lands.
    /// </summary>
    public void OnDamage()
    {
        if (attackTarget == null || attackTarget.IsDead() || MovableObjectNode.GetDistance(movable, attackTarget.GetMovableNode()) > attackRange)
        {
            return;
        }
        if (currentAttack == WolfAttackType.EAT && attackTarget is AgentModel && !attackTarget.invincible)
        {
            Eat((AgentModel)attackTarget);
            return;
        }
        attackTarget.TakeDamage(model, clawDamage.Copy());
        DamageParticleEffect.Invoker(attackTarget, clawDamage.type, model);
    }

    private void Eat(AgentModel agent)
    {
        Uncontrollable_WolfEaten prey = new Uncontrollable_WolfEaten(agent, this);
        agent.SetUncontrollableAction(prey);
        agent.GetMovableNode().SetActive(false);
        eaten.Add(prey);
        if (animScript != null)
        {
            animScript.SetEatenSprite(eaten.Count);
            animScript.SetMoonState(true);
        }
        if (!getaway)
        {
            // Fed, the wolf runs home with its prey.
            getaway = true;
            model.AddUnitBuf(new WolfDefenseBuf(getawayDefense));
            if (animScript != null)
            {
                animScript.SetGetaway(true);
            }
        }
    }

    /// <summary>
    /// The casting sweep lands on every worker around the wolf.
    /// </summary>
    public void OnCastingReady()
    {
        PassageObjectModel passage = currentPassage;
        if (passage != null)
        {
            foreach (MovableObjectNode node in passage.GetEnteredTargets(movable))
            {
                WorkerModel worker = node.GetUnit() as WorkerModel;
                if (worker != null && !worker.IsDead() && MovableObjectNode.GetDistance(movable, node) <= castRange)
                {
                    worker.TakeDamage(model, castDamage.Copy());
                    DamageParticleEffect.Invoker(worker, castDamage.type, model);
                }
            }
        }
        if (animScript != null)
        {
            animScript.OnCastingEnd();
        }
    }

    public void OnAttackEnd()
    {
        attacking = false;
        attackTarget = null;
        if (animScript != null && animScript.animator != null)
        {
            animScript.animator.SetBool("Attack", false);
        }
        if (getaway)
        {
            model.MoveToNode(model.GetRoomNode());
        }
    }

    /// <summary>
    /// Home with its prey: they come out weakened, and the wolf is back in its room.
    /// </summary>
    private void ArriveHome()
    {
        ReleaseEaten(true);
        model.ReturnToRoom();
    }

    private void ReleaseEaten(bool isInRoom)
    {
        foreach (Uncontrollable_WolfEaten prey in eaten)
        {
            AgentModel agent = prey.agent;
            agent.GetMovableNode().SetActive(true);
            agent.GetMovableNode().Assign(movable);
            prey.OnRelease(isInRoom);
            agent.SetUncontrollableAction(null);
        }
        eaten.Clear();
        if (animScript != null)
        {
            animScript.SetEatenSprite(0);
        }
    }

    /// <summary>
    /// The gift of the wolf, named by its data's "gift" parameter (an equipment id).
    /// </summary>
    public void AddGift(AgentModel agent)
    {
        CreatureStaticData.ParameterData param = model.metaInfo.creatureStaticData.GetParam("gift");
        int id;
        if (param == null || !int.TryParse(param.desc, out id))
        {
            return;
        }
        EquipmentTypeInfo info = EquipmentTypeList.instance.GetData(id);
        if (info != null)
        {
            agent.AttachEGOgift(EGOgiftModel.MakeGift(info));
        }
    }

    public override void OnSuppressed()
    {
        base.OnSuppressed();
        attacking = false;
        getaway = false;
        model.RemoveUnitBuf(model.GetUnitBufByType(UnitBufType.WOLF_DEFENSE));
        if (animScript != null)
        {
            animScript.SetGetaway(false);
        }
        ReleaseEaten(false);
    }

    public override void OnReturn()
    {
        base.OnReturn();
        ParamInit();
    }
}
