/*
 * A spider that keeps its room: a work that leaves it in a bad mood ends with its tentacle
 * carrying the agent up into the web (SpiderMomAnim). Once the tentacle is gone
 * (StartCocoonDelay) the agent is spun into a cocoon after cocoonDelay seconds: it dies, and a
 * new cocoon hangs in the room.
 */
public class SpiderMom : CreatureBase
{
    private const float cocoonDelay = 3f;

    private SpiderMomAnim animScript;
    private AgentModel victim;
    private Timer cocoonTimer = new Timer();

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript = unit.animTarget as SpiderMomAnim;
        if (animScript != null)
        {
            animScript.SetScript(this);
        }
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        victim = null;
        cocoonTimer.StopTimer();
        if (animScript != null)
        {
            animScript.OnStageInit();
            if (animScript.cocoonScript != null)
            {
                animScript.cocoonScript.Init();
            }
        }
    }

    /// <summary>
    /// The day ends with an agent still in the web: it is spun all the same.
    /// </summary>
    public override void OnStageEnd()
    {
        base.OnStageEnd();
        cocoonTimer.StopTimer();
        SpinCocoon();
    }

    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);
        if (model.GetFeelingState() == CreatureFeelingState.BAD && victim == null && !skill.agent.IsDead())
        {
            PickUp(skill.agent);
        }
    }

    /// <summary>
    /// The tentacle comes down for the agent, who can do nothing more.
    /// </summary>
    private void PickUp(AgentModel agent)
    {
        victim = agent;
        agent.StopAction();
        agent.LoseControl();
        if (animScript == null || agent.GetUnit() == null)
        {
            SpinCocoon();
            return;
        }
        animScript.PickAgent(agent.GetUnit());
        animScript.SpiderMomMove(true);
    }

    public void PickUpSound()
    {
        MakeSound("pickup");
    }

    /// <summary>
    /// The tentacle has gone back up with the agent: the cocoon is spun after cocoonDelay.
    /// </summary>
    public void StartCocoonDelay()
    {
        cocoonTimer.StartTimer(cocoonDelay);
    }

    public override void OnFixedUpdate(CreatureModel creature)
    {
        base.OnFixedUpdate(creature);
        if (cocoonTimer.RunTimer())
        {
            SpinCocoon();
        }
    }

    private void SpinCocoon()
    {
        if (victim == null)
        {
            return;
        }
        AgentModel agent = victim;
        victim = null;
        agent.SetDeadType(DeadType.SPECIAL);
        agent.invincible = false;
        agent.Die();
        if (animScript != null && animScript.cocoonScript != null)
        {
            animScript.cocoonScript.SendCocoon();
        }
    }
}
