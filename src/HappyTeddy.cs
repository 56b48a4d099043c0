/*
 * A teddy bear that wants a new friend each time: it remembers the agent of its last work
 * (lastAgent), and an agent who comes back for the next work as well is hugged to death. While
 * the hug plays the agent cannot be killed by anything else; the animation calls KillMoment when
 * the hug tightens and then kills the agent (TeddyAnim).
 */
public class HappyTeddy : CreatureBase
{
    public AgentModel lastAgent;

    private TeddyAnim animScript;
    private bool hugging;

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript = unit.animTarget as TeddyAnim;
        if (animScript != null)
        {
            animScript.SetScript(this);
        }
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        lastAgent = null;
        hugging = false;
    }

    public override void OnEnterRoom(UseSkill skill)
    {
        base.OnEnterRoom(skill);
        if (skill.agent == lastAgent)
        {
            Hug(skill);
        }
    }

    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);
        if (!hugging)
        {
            lastAgent = skill.agent;
        }
    }

    /// <summary>
    /// The same agent came twice in a row: the work stops and the hug begins.
    /// </summary>
    private void Hug(UseSkill skill)
    {
        AgentModel agent = skill.agent;
        hugging = true;
        skill.CancelWork();
        if (animScript == null || animScript.animator == null)
        {
            KillMoment();
            agent.Die();
            lastAgent = null;
            hugging = false;
            return;
        }
        agent.invincible = true;
        animScript.animator.SetInteger("AttackType", 1);
    }

    /// <summary>
    /// The hug tightens: the agent turns into the hugged body and the room hears it.
    /// </summary>
    public void KillMoment()
    {
        if (lastAgent == null)
        {
            return;
        }
        lastAgent.SetSpecialDeadScene(WorkerSpine.AnimatorName.HappyTeddyAgentDead);
        MakeSound("kill");
        hugging = false;
        if (animScript != null && animScript.animator != null)
        {
            animScript.animator.SetInteger("AttackType", 0);
        }
    }
}
