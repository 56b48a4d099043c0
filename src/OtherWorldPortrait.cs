/*
 * A portrait that takes an agent into its picture: a work that leaves it in a bad mood makes that
 * agent its victim (the agent's face appears on the canvas). The victim dies when victimTime runs
 * out, unless a later work leaves the portrait in a good mood, which lets the victim go.
 * ReleaseVictim lets the victim go as well; others call it before they take the agent themselves.
 */
using UnityEngine;

public class OtherWorldPortrait : CreatureBase
{
    public const float victimTime = 60f;

    private OtherWorldPortraitAnim animScript;
    private AgentModel victim;

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript = unit.animTarget as OtherWorldPortraitAnim;
        if (animScript != null)
        {
            animScript.SetScript(this);
            animScript.SetPortraitCanvasImg(0);
        }
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        victim = null;
        if (animScript != null)
        {
            animScript.SetPortraitCanvasImg(0);
        }
    }

    public override void OnStageEnd()
    {
        base.OnStageEnd();
        if (victim != null)
        {
            ReleaseVictim(victim);
        }
    }

    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);
        CreatureFeelingState feeling = model.GetFeelingState();
        if (feeling == CreatureFeelingState.GOOD && victim != null)
        {
            ReleaseVictim(victim);
        }
        else if (feeling == CreatureFeelingState.BAD && victim == null && !skill.agent.IsDead())
        {
            TakeVictim(skill.agent);
        }
    }

    public override void OnFixedUpdate(CreatureModel creature)
    {
        base.OnFixedUpdate(creature);
        if (victim == null)
        {
            return;
        }
        if (victim.IsDead())
        {
            ClearVictim();
        }
        else if (!victim.HasUnitBuf(UnitBufType.OTHER_WORLD_PORTRAIT_VICTIM))
        {
            KillVictim();
        }
    }

    private void TakeVictim(AgentModel agent)
    {
        victim = agent;
        agent.AddUnitBuf(new VictimBuf());
        if (animScript != null)
        {
            animScript.SetAgentSprite(agent);
            animScript.SetPortraitCanvasImg(1);
            if (agent.GetUnit() != null)
            {
                animScript.SetEffect(0, agent.GetUnit().transform);
            }
        }
    }

    /// <summary>
    /// The victim's time is up: it dies into the picture.
    /// </summary>
    private void KillVictim()
    {
        AgentModel agent = victim;
        ClearVictim();
        if (animScript != null && agent.GetUnit() != null)
        {
            animScript.SetEffect(1, agent.GetUnit().transform);
        }
        agent.SetSpecialDeadScene(WorkerSpine.AnimatorName.OtherWorldPortraitDead);
        agent.Die();
    }

    /// <summary>
    /// Lets agent go if it is the victim.
    /// </summary>
    public void ReleaseVictim(AgentModel agent)
    {
        if (agent == null || agent != victim)
        {
            return;
        }
        agent.RemoveUnitBuf(agent.GetUnitBufByType(UnitBufType.OTHER_WORLD_PORTRAIT_VICTIM));
        ClearVictim();
    }

    private void ClearVictim()
    {
        victim = null;
        if (animScript != null)
        {
            animScript.SetPortraitCanvasImg(0);
        }
    }

    /// <summary>
    /// Marks the victim for victimTime; the portrait takes the agent when it runs out.
    /// </summary>
    public class VictimBuf : UnitBuf
    {
        public VictimBuf()
        {
            type = UnitBufType.OTHER_WORLD_PORTRAIT_VICTIM;
            duplicateType = BufDuplicateType.ONLY_ONE;
            remainTime = victimTime;
        }
    }
}
