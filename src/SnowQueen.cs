/*
 * A queen of ice who kisses the agents who displease her. A work that leaves her in a bad mood ends
 * with a kiss: the first kiss (BufAgent) marks the agent (SnowQueenBuf), a second kiss for a marked
 * agent freezes it (FreezingAgent) into an ice statue in her room. While an agent is frozen the
 * next work on her is a duel for it: a good result thaws the frozen agent (DualResult), any other
 * costs both agents their lives (KillTwoAgents).
 */
using UnityEngine;

public class SnowQueen : CreatureBase
{
    private SnowQueenAnim animScript;
    private AgentModel kissTarget;
    private AgentModel frozenAgent;
    private AgentModel duelAgent;
    private bool duelWon;
    private SoundEffectPlayer dualSound;

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript = unit.animTarget as SnowQueenAnim;
        if (animScript != null)
        {
            animScript.SetScript(this);
        }
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        kissTarget = null;
        frozenAgent = null;
        duelAgent = null;
        duelWon = false;
        SetDualSound(false);
        if (animScript != null)
        {
            foreach (SpriteRenderer ice in animScript.ices)
            {
                ice.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The day ends: the ice of a frozen agent melts.
    /// </summary>
    public override void OnStageEnd()
    {
        base.OnStageEnd();
        SetDualSound(false);
        if (frozenAgent != null)
        {
            Thaw();
        }
    }

    public override void OnEnterRoom(UseSkill skill)
    {
        base.OnEnterRoom(skill);
        if (frozenAgent != null && duelAgent == null)
        {
            duelAgent = skill.agent;
            if (animScript != null)
            {
                animScript.SetDualFilerAnim("DualStart");
            }
        }
    }

    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);
        CreatureFeelingState feeling = model.GetFeelingState();
        if (duelAgent == skill.agent && duelAgent != null)
        {
            duelWon = feeling == CreatureFeelingState.GOOD;
            if (animScript != null)
            {
                animScript.SetDualFilerAnim("DualEnd");
            }
            else
            {
                DualResult();
            }
            return;
        }
        if (feeling != CreatureFeelingState.BAD || skill.agent.IsDead())
        {
            return;
        }
        kissTarget = skill.agent;
        bool second = kissTarget.HasUnitBuf(UnitBufType.SNOWQUEEN_FIRSTKISS);
        if (second && frozenAgent != null)
        {
            // Only one agent stands frozen at a time; the others keep their first kiss.
            kissTarget = null;
            return;
        }
        if (animScript != null)
        {
            animScript.SetAnim(second ? "Kiss2" : "Kiss1");
        }
        else if (second)
        {
            FreezingAgent();
        }
        else
        {
            BufAgent();
        }
    }

    /// <summary>
    /// The first kiss: the agent is marked.
    /// </summary>
    public void BufAgent()
    {
        if (kissTarget != null && !kissTarget.IsDead())
        {
            kissTarget.AddUnitBuf(new SnowQueenBuf(this));
        }
        kissTarget = null;
    }

    /// <summary>
    /// The second kiss: the agent turns to ice in the room and can do nothing more.
    /// </summary>
    public void FreezingAgent()
    {
        if (kissTarget == null || kissTarget.IsDead())
        {
            kissTarget = null;
            return;
        }
        frozenAgent = kissTarget;
        kissTarget = null;
        frozenAgent.RemoveUnitBuf(frozenAgent.GetUnitBufByType(UnitBufType.SNOWQUEEN_FIRSTKISS));
        frozenAgent.StopAction();
        frozenAgent.LoseControl();
        frozenAgent.SetInvincible(true);
        frozenAgent.GetMovableNode().SetActive(false);
        if (frozenAgent.GetUnit() != null)
        {
            frozenAgent.GetUnit().gameObject.SetActive(false);
        }
        if (animScript != null)
        {
            animScript.ActiveIce(0, true);
        }
    }

    public void SetDualSound(bool on)
    {
        if (dualSound != null)
        {
            dualSound.Stop();
            dualSound = null;
        }
        if (on)
        {
            dualSound = MakeSoundLoop("dual");
        }
    }

    /// <summary>
    /// The duel is decided: won, the frozen agent thaws and walks free; lost, both die.
    /// </summary>
    public void DualResult()
    {
        SetDualSound(false);
        if (frozenAgent == null)
        {
            duelAgent = null;
            return;
        }
        if (!duelWon)
        {
            if (animScript == null)
            {
                KillTwoAgents();
            }
            return;
        }
        Thaw();
    }

    /// <summary>
    /// The frozen agent comes out of the ice and walks free.
    /// </summary>
    private void Thaw()
    {
        AgentModel thawed = frozenAgent;
        frozenAgent = null;
        duelAgent = null;
        thawed.SetInvincible(false);
        thawed.GetControl();
        thawed.GetMovableNode().SetActive(true);
        if (thawed.GetUnit() != null)
        {
            thawed.GetUnit().gameObject.SetActive(true);
        }
        ClearIces();
    }

    /// <summary>
    /// The duel was lost: the frozen agent shatters and the duellist dies with it.
    /// </summary>
    public void KillTwoAgents()
    {
        if (frozenAgent != null)
        {
            frozenAgent.SetInvincible(false);
            frozenAgent.SetSpecialDeadScene(WorkerSpine.AnimatorName.SnowQueenAgentCTRL);
            frozenAgent.Die();
        }
        if (duelAgent != null && !duelAgent.IsDead())
        {
            duelAgent.SetSpecialDeadScene(WorkerSpine.AnimatorName.SnowQueenAgentCTRL);
            duelAgent.Die();
        }
        frozenAgent = null;
        duelAgent = null;
        ClearIces();
    }

    private void ClearIces()
    {
        if (animScript == null)
        {
            return;
        }
        foreach (SpriteRenderer ice in animScript.ices)
        {
            ice.gameObject.SetActive(false);
        }
        animScript.SetSnowParticleLevel(0);
    }
}
