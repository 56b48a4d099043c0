/*
 * One department's panel in the deployment window: a slot for each agent the department can
 * hold. An agent dropped on the panel is deployed to the department (and leaves the spare list or
 * its former department); an agent taken out of a slot leaves the department and, unless it went
 * to another panel, returns to the spare list. A closed department's slots are locked. A closed or
 * full department refuses the agent, and says so in the log.
 */
using System.Collections.Generic;
using UnityEngine;

public class SefiraPanel : MonoBehaviour
{
    public const int maxAgentCount = 5;

    public Drop dropScript;
    public Color SefiraColor = Color.white;
    public List<DeploySefiraAgentSlot> slots = new List<DeploySefiraAgentSlot>();

    private Sefira _sefira;

    public Sefira Sefira
    {
        get { return _sefira; }
    }

    public void Init(SefiraEnum sefira)
    {
        _sefira = SefiraManager.instance.GetSefira(sefira);
        for (int i = 0; i < slots.Count; i++)
        {
            slots[i].panel = this;
            slots[i].index = i;
        }
        dropScript.SetDropEvent(OnDropAgent);
        Refresh();
    }

    /// <summary>
    /// Research may have changed the department: its slots are read again.
    /// </summary>
    public void InitResearch()
    {
        Refresh();
    }

    /// <summary>
    /// Shows the department's agents in its slots, the free slots empty, all locked while closed.
    /// </summary>
    public void Refresh()
    {
        bool opened = _sefira != null && _sefira.openLevel > 0;
        List<AgentModel> agents = opened ? _sefira.agentList : new List<AgentModel>();
        for (int i = 0; i < slots.Count; i++)
        {
            DeploySefiraAgentSlot slot = slots[i];
            if (!opened || i >= maxAgentCount)
            {
                slot.SetPanelState(DeploySefiraAgentSlot.PanelState.LOCKED);
            }
            else if (i < agents.Count)
            {
                slot.SetModel(agents[i]);
            }
            else
            {
                slot.SetPanelState(DeploySefiraAgentSlot.PanelState.EMPTY);
            }
        }
    }

    private bool OnDropAgent(params object[] param)
    {
        AgentModel agent = param.Length > 0 ? param[0] as AgentModel : null;
        if (agent == null)
        {
            return false;
        }
        if (_sefira == null || _sefira.openLevel <= 0)
        {
            Debug.Log("[Deploy] " + name + " is closed: " + agent.GetUnitName() + " is refused");
            return false;
        }
        Sefira former = agent.GetCurrentSefira();
        if (former == _sefira)
        {
            return false;
        }
        if (_sefira.agentList.Count >= maxAgentCount)
        {
            Debug.Log("[Deploy] " + name + " is full (" + maxAgentCount + "): " + agent.GetUnitName() + " is refused");
            return false;
        }
        if (former != null)
        {
            former.RemoveAgent(agent);
        }
        GameManager.DeployAgent(agent, _sefira);
        DeployUI.instance.agentList.DeployAgent(agent);
        Refresh();
        return true;
    }

    /// <summary>
    /// The slot's agent leaves the department and goes back to the spare list.
    /// </summary>
    public void OnRemoveAgent(int index)
    {
        AgentModel agent = RemoveAgent(index);
        if (agent != null)
        {
            DeployUI.instance.agentList.AddAgent(agent);
        }
    }

    /// <summary>
    /// The slot's agent was dropped on another panel, which has already taken it.
    /// </summary>
    public void OnRemoveAgent_NotAddToList(int index)
    {
        RemoveAgent(index);
    }

    private AgentModel RemoveAgent(int index)
    {
        AgentModel agent = slots[index].Model;
        if (agent != null && agent.GetCurrentSefira() == _sefira)
        {
            _sefira.RemoveAgent(agent);
            agent.SetCurrentSefira(string.Empty);
        }
        Refresh();
        return agent;
    }

    public void OnAgentSlotEnter(DeploySefiraAgentSlot slot)
    {
        if (slot.Model != null)
        {
            slot.ui.SetOutline(true);
        }
    }

    public void OnAgentSlotExit(DeploySefiraAgentSlot slot)
    {
        slot.ui.SetOutline(false);
    }

    /// <summary>
    /// Once the day runs, agents stay where they were deployed.
    /// </summary>
    public void OnManageStart()
    {
        foreach (DeploySefiraAgentSlot slot in slots)
        {
            slot.dragScript.enabled = false;
        }
        dropScript.enabled = false;
    }
}
