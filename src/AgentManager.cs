/*
 * The agents the player has hired, deployed or not (an agent without a department is spare). A
 * day goes: OnStageInit puts the deployed agents back in their departments, OnStageStart sets
 * every deployed agent on the map with its department's officers, and OnStageRelease ends the
 * day: the dead are struck from the roster, the living grow, the officers leave. While the day
 * runs, each fixed step (NoticeName.FixedUpdate) the departments watch over their agents.
 */
using System.Collections.Generic;
using UnityEngine;

public class AgentManager : IObserver
{
    private static AgentManager _instance;

    public static AgentManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AgentManager();
            }
            return _instance;
        }
    }

    private List<AgentModel> agentList = new List<AgentModel>();
    private long nextInstanceId = 1;

    public List<AgentModel> GetAgentList()
    {
        return agentList;
    }

    public AgentModel GetAgent(long instanceId)
    {
        return agentList.Find(x => x.instanceId == instanceId);
    }

    /// <summary>
    /// A spare (undeployed) agent by id, or null.
    /// </summary>
    public AgentModel GetSpareAgent(long instanceId)
    {
        return agentList.Find(x => x.instanceId == instanceId && x.GetCurrentSefira() == null);
    }

    /// <summary>
    /// Hires a new agent with a random name and starting stats; it has no department yet.
    /// </summary>
    public AgentModel AddSpareAgentModel()
    {
        AgentModel agent = new AgentModel(nextInstanceId++);
        try
        {
            agent._agentName = AgentNameList.instance.GetRandomNameByInfo();
            agent.name = agent._agentName.GetName();
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("[AgentManager] no agent name: " + e.Message);
        }
        if (string.IsNullOrEmpty(agent.name))
        {
            agent.name = "Agent " + agent.instanceId;
        }
        agent.gender = Random.value < 0.5f ? "Male" : "Female";
        agent.primaryStat.hp = Random.Range(15, 20);
        agent.primaryStat.mental = Random.Range(15, 20);
        agent.primaryStat.work = Random.Range(15, 20);
        agent.primaryStat.battle = Random.Range(15, 20);
        agent.hp = agent.maxHp;
        agent.mental = agent.maxMental;
        agentList.Add(agent);
        Notice.instance.Send(NoticeName.InitAgent, agent);
        return agent;
    }

    /// <summary>
    /// Strikes an agent from the roster for good.
    /// </summary>
    public void AddPermantelyDeleteAgent(AgentModel agent)
    {
        if (agentList.Remove(agent))
        {
            Sefira sefira = agent.GetCurrentSefira();
            if (sefira != null)
            {
                sefira.RemoveAgent(agent);
            }
            agent.GetMovableNode().SetActive(false);
            Notice.instance.Send(NoticeName.RemoveAgent, agent);
        }
    }

    /// <summary>
    /// The living agents in the passage node stands in (node's own unit left out).
    /// </summary>
    public AgentModel[] GetNearAgents(MovableObjectNode node)
    {
        List<AgentModel> list = new List<AgentModel>();
        PassageObjectModel passage = node.GetPassage();
        if (passage == null)
        {
            return list.ToArray();
        }
        foreach (MovableObjectNode target in passage.GetEnteredTargets(node))
        {
            AgentModel agent = target.GetUnit() as AgentModel;
            if (agent != null && !agent.IsDead())
            {
                list.Add(agent);
            }
        }
        return list.ToArray();
    }

    #region Day

    /// <summary>
    /// Before the day: the departments' staff lists are rebuilt from the agents' departments, and
    /// each deployed agent stands in its department.
    /// </summary>
    public void OnStageInit()
    {
        foreach (Sefira sefira in SefiraManager.instance.sefiraList)
        {
            sefira.agentList.Clear();
        }
        foreach (AgentModel agent in agentList)
        {
            Sefira sefira = agent.GetCurrentSefira();
            if (sefira == null)
            {
                continue;
            }
            if (!sefira.activated)
            {
                agent.SetCurrentSefira(string.Empty);
                continue;
            }
            sefira.AddAgent(agent);
            agent.GetMovableNode().SetCurrentNode(MapGraph.instance.GetSepiraNodeByRandom(sefira.indexString));
        }
    }

    /// <summary>
    /// The day starts: the deployed agents and the officers take the map.
    /// </summary>
    public void OnStageStart()
    {
        foreach (AgentModel agent in agentList)
        {
            agent.OnStageStart();
        }
        OfficerManager.instance.OnStageStart();
        Notice.instance.Remove(NoticeName.FixedUpdate, this);
        Notice.instance.Observe(NoticeName.FixedUpdate, this);
    }

    /// <summary>
    /// The day ends: the dead are struck from the roster, the living keep their department and
    /// grow, the officers leave and the passages forget their units.
    /// </summary>
    public void OnStageRelease()
    {
        Notice.instance.Remove(NoticeName.FixedUpdate, this);
        foreach (AgentModel agent in new List<AgentModel>(agentList))
        {
            agent.OnStageRelease();
            if (agent.IsDead())
            {
                AddPermantelyDeleteAgent(agent);
            }
        }
        OfficerManager.instance.OnStageRelease();
        foreach (PassageObjectModel passage in MapGraph.instance.GetPassageObjectList())
        {
            passage.ClearUnits();
        }
    }

    public void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.FixedUpdate)
        {
            SefiraManager.instance.OnFixedUpdate();
        }
    }

    /// <summary>
    /// Forgets every agent, for a new game.
    /// </summary>
    public void Clear()
    {
        foreach (AgentModel agent in agentList)
        {
            agent.GetMovableNode().SetActive(false);
        }
        agentList.Clear();
        foreach (Sefira sefira in SefiraManager.instance.sefiraList)
        {
            sefira.agentList.Clear();
        }
        nextInstanceId = 1;
        Notice.instance.Send(NoticeName.ClearAgent);
    }

    #endregion

    #region Save

    public Dictionary<string, object> GetSaveData()
    {
        List<Dictionary<string, object>> agents = new List<Dictionary<string, object>>();
        foreach (AgentModel agent in agentList)
        {
            if (!agent.IsDead())
            {
                agents.Add(agent.GetSaveData());
            }
        }
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("nextInstanceId", nextInstanceId);
        dic.Add("agents", agents);
        return dic;
    }

    public void LoadData(Dictionary<string, object> dic)
    {
        Clear();
        GameUtil.TryGetValue<long>(dic, "nextInstanceId", ref nextInstanceId);
        List<Dictionary<string, object>> agents = null;
        if (!GameUtil.TryGetValue(dic, "agents", ref agents))
        {
            return;
        }
        foreach (Dictionary<string, object> data in agents)
        {
            AgentModel agent = new AgentModel(0);
            agent.LoadData(data);
            agentList.Add(agent);
            if (agent.instanceId >= nextInstanceId)
            {
                nextInstanceId = agent.instanceId + 1;
            }
        }
    }

    #endregion
}
