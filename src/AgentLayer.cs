/*
 * Holds the views of the agents (AgentUnit), one for each agent of AgentManager. When the day is
 * set up (OnInitGameManager) and when it starts (OnStageStart) it makes the views the agents lack
 * and drops those of agents that are gone; an agent's view goes with it (RemoveAgent), and all go
 * when the day is released or the agents are cleared (ClearAgent). Each view is made from the
 * prefab Unit/AgentUnit, linked both ways with its agent, and given a slightly lower z so that
 * overlapping agents stack in a stable order. The last layer woken is currentLayer.
 */
using System.Collections.Generic;
using UnityEngine;

public class AgentLayer : MonoBehaviour, IObserver
{
    public const string prefabSrc = "Unit/AgentUnit";

    public static AgentLayer currentLayer;

    private List<AgentUnit> agentList = new List<AgentUnit>();

    /// <summary>
    /// Next stacking slot; it wraps at 1000 so that z offsets stay within 0 to -0.999.
    /// </summary>
    private int zCount;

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

    void OnEnable()
    {
        Notice.instance.Observe(NoticeName.OnInitGameManager, this);
        Notice.instance.Observe(NoticeName.OnStageStart, this);
        Notice.instance.Observe(NoticeName.OnReleaseGameManager, this);
        Notice.instance.Observe(NoticeName.RemoveAgent, this);
        Notice.instance.Observe(NoticeName.ClearAgent, this);
    }

    void OnDisable()
    {
        Notice.instance.Remove(NoticeName.OnInitGameManager, this);
        Notice.instance.Remove(NoticeName.OnStageStart, this);
        Notice.instance.Remove(NoticeName.OnReleaseGameManager, this);
        Notice.instance.Remove(NoticeName.RemoveAgent, this);
        Notice.instance.Remove(NoticeName.ClearAgent, this);
    }

    public AgentUnit AddAgent(AgentModel agent)
    {
        GameObject obj = Prefab.LoadPrefab(prefabSrc) ?? new GameObject();
        obj.SetActive(false);
        obj.name = "Agent " + agent.name;
        obj.transform.SetParent(transform, false);
        AgentUnit unit = obj.GetComponent<AgentUnit>() ?? obj.AddComponent<AgentUnit>();
        unit.zValue = -zCount * 0.001f;
        zCount = (zCount + 1) % 1000;
        unit.Init(agent);
        obj.SetActive(true);
        agent.SetUnit(unit);
        agentList.Add(unit);
        return unit;
    }

    public void RemoveAgent(AgentModel agent)
    {
        AgentUnit unit = agentList.Find(x => x.model == agent);
        if (unit == null)
        {
            return;
        }
        agentList.Remove(unit);
        if (agent.GetUnit() == unit)
        {
            agent.SetUnit(null);
        }
        Destroy(unit.gameObject);
    }

    public AgentUnit GetAgent(long instanceId)
    {
        return agentList.Find(x => x.model.instanceId == instanceId);
    }

    public List<AgentUnit> GetAgentList()
    {
        return agentList;
    }

    /// <summary>
    /// Makes the views the agents of AgentManager lack and drops those of agents no longer there.
    /// </summary>
    public void UpdateUnits()
    {
        List<AgentModel> agents = AgentManager.instance.GetAgentList();
        foreach (AgentUnit unit in new List<AgentUnit>(agentList))
        {
            if (!agents.Contains(unit.model))
            {
                RemoveAgent(unit.model);
            }
        }
        foreach (AgentModel agent in agents)
        {
            if (GetAgent(agent.instanceId) == null)
            {
                AddAgent(agent);
            }
        }
    }

    public void Clear()
    {
        foreach (AgentUnit unit in new List<AgentUnit>(agentList))
        {
            RemoveAgent(unit.model);
        }
        zCount = 0;
    }

    public void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.OnInitGameManager || notice == NoticeName.OnStageStart)
        {
            UpdateUnits();
        }
        else if (notice == NoticeName.RemoveAgent)
        {
            foreach (object obj in param)
            {
                RemoveAgent((AgentModel)obj);
            }
        }
        else if (notice == NoticeName.OnReleaseGameManager || notice == NoticeName.ClearAgent)
        {
            Clear();
        }
    }
}
