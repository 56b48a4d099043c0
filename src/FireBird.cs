/*
 * A burnt bird. Contained, a work that leaves it in a good mood ends with it healing the agent
 * (FireBirdHealBuf, given when the heal animation reaches its moment, OnHeal); a bad one lowers
 * its counter. At zero it bursts into flame and breaks out: it flies between roaming points and,
 * when workers come near, casts a blast of fire (OnCastEnd) that burns every worker around it and
 * leaves them slowed at work (FireBirdDebuf); after the cast it rests until OnDelayEnd.
 */
using UnityEngine;

public class FireBird : CreatureBase
{
    private const float blastRange = 6f;
    private const float blastDmgMin = 15f;
    private const float blastDmgMax = 25f;
    private const float castDelay = 3f;

    private FireBirdAnim animScript;
    private AgentModel healTarget;
    private bool attacking;
    private Timer delayTimer = new Timer();

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript = unit.animTarget as FireBirdAnim;
        if (animScript != null)
        {
            animScript.SetScript(this);
        }
    }

    public override void ParamInit()
    {
        base.ParamInit();
        healTarget = null;
        attacking = false;
        delayTimer.StopTimer();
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
        CreatureFeelingState feeling = model.GetFeelingState();
        if (feeling == CreatureFeelingState.GOOD && !skill.agent.IsDead())
        {
            healTarget = skill.agent;
            if (animScript != null)
            {
                animScript.OnHealStart();
            }
            else
            {
                OnHeal();
            }
        }
        else if (feeling == CreatureFeelingState.BAD)
        {
            model.SubQliphothCounter();
        }
    }

    /// <summary>
    /// The heal animation's moment: the agent of the good work is healed over time.
    /// </summary>
    public void OnHeal()
    {
        if (healTarget != null && !healTarget.IsDead())
        {
            healTarget.AddUnitBuf(new FireBirdHealBuf(this));
        }
    }

    public void OnHealEnd()
    {
        healTarget = null;
    }

    public override void ActivateQliphothCounter()
    {
        base.ActivateQliphothCounter();
        Escape();
    }

    public override void Escape()
    {
        model.Escape();
        if (animScript != null)
        {
            animScript.OnEscape();
        }
        Roam();
    }

    private void Roam()
    {
        model.MoveToNode(MapGraph.instance.GetCreatureRoamingPoint());
        if (animScript != null)
        {
            animScript.OnMove();
        }
    }

    public override float GetRadius()
    {
        return blastRange;
    }

    public override void UniqueEscape()
    {
        base.UniqueEscape();
        if (attacking)
        {
            if (delayTimer.RunTimer())
            {
                OnDelayEnd();
            }
            return;
        }
        if (model.CheckNearWorkerEncounting().Count > 0)
        {
            StartAttack();
        }
        else if (!movable.IsMoving())
        {
            Roam();
        }
    }

    private void StartAttack()
    {
        attacking = true;
        model.ClearCommand();
        movable.StopMoving();
        if (animScript != null)
        {
            animScript.OnStop();
            animScript.OnAttackStart();
        }
        else
        {
            OnCastEnd();
        }
    }

    /// <summary>
    /// The blast goes off: every worker in reach burns and works slower for the rest of the day.
    /// </summary>
    public void OnCastEnd()
    {
        foreach (WorkerModel worker in model.GetNearWorkerEncounted())
        {
            // The burnt body is the dead scene of a worker the blast kills.
            worker.SetSpecialDeadScene(WorkerSpine.AnimatorName.FireBirdAgentDead);
            worker.TakeDamage(model, new DamageInfo(RwbpType.R, blastDmgMin, blastDmgMax));
            DamageParticleEffect.Invoker(worker, RwbpType.R, model);
            if (worker.IsDead())
            {
                continue;
            }
            worker.ResetSpecialDeadScene();
            if (worker is AgentModel && !worker.HasUnitBuf(UnitBufType.FIREBIRD_DEBUF))
            {
                worker.AddUnitBuf(new FireBirdDebuf());
            }
        }
        if (animScript != null)
        {
            animScript.OnAttackEnd();
            animScript.MakeHitSound();
        }
        delayTimer.StartTimer(castDelay);
    }

    /// <summary>
    /// The rest after a blast is over: the bird flies on.
    /// </summary>
    public void OnDelayEnd()
    {
        delayTimer.StopTimer();
        attacking = false;
        Roam();
    }

    public override void OnSuppressed()
    {
        base.OnSuppressed();
        attacking = false;
        delayTimer.StopTimer();
        if (animScript != null)
        {
            animScript.OnStop();
        }
    }

    public override void OnReturn()
    {
        base.OnReturn();
        ParamInit();
    }
}
