/*
 * Holds the views of the agents (AgentUnit), one for each agent of AgentManager, made from the
 * prefab Unit/AgentUnit (WorkerViewLayer does the work); when the day starts, the views of the
 * agents left spare in the deployment go (a spare agent is not in the day). An agent's view also
 * goes with it (RemoveAgent), and all go when the agents are cleared (ClearAgent). The last layer
 * woken is currentLayer.
 */
using System.Collections.Generic;

public class AgentLayer : WorkerViewLayer<AgentUnit, AgentModel>
{
    public const string prefabSrc = "Unit/AgentUnit";

    public static AgentLayer currentLayer;

    protected override string PrefabSrc
    {
        get { return prefabSrc; }
    }

    protected override string NamePrefix
    {
        get { return "Agent "; }
    }

    protected override List<AgentModel> Workers
    {
        get { return AgentManager.instance.GetAgentList(); }
    }

    void Awake()
    {
        currentLayer = this;
    }

    void OnDestroy()
    {
        if (currentLayer == this)
        {
            currentLayer = null;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Notice.instance.Observe(NoticeName.RemoveAgent, this);
        Notice.instance.Observe(NoticeName.ClearAgent, this);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Notice.instance.Remove(NoticeName.RemoveAgent, this);
        Notice.instance.Remove(NoticeName.ClearAgent, this);
    }

    protected override void InitUnit(AgentUnit unit, AgentModel agent)
    {
        unit.Init(agent);
    }

    protected override AgentUnit GetUnitOf(AgentModel agent)
    {
        return agent.GetUnit();
    }

    protected override void SetUnitOf(AgentModel agent, AgentUnit unit)
    {
        agent.SetUnit(unit);
    }

    public AgentUnit GetAgent(long instanceId)
    {
        return GetUnit(instanceId);
    }

    public List<AgentUnit> GetAgentList()
    {
        return units;
    }

    public override void OnNotice(string notice, params object[] param)
    {
        base.OnNotice(notice, param);
        if (notice == NoticeName.OnStageStart)
        {
            foreach (AgentModel agent in AgentManager.instance.GetAgentList())
            {
                if (agent.GetCurrentSefira() == null)
                {
                    RemoveUnit(agent);
                }
            }
        }
        else if (notice == NoticeName.RemoveAgent)
        {
            foreach (object obj in param)
            {
                RemoveUnit((AgentModel)obj);
            }
        }
        else if (notice == NoticeName.ClearAgent)
        {
            Clear();
        }
    }
}
