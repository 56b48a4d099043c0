/*
 * The result of the day, shown once the day's work is over: the day, the energy gathered, and a
 * card per living agent comparing its stats, grown by the day's experience as the result opens,
 * with those it had when the day began (taken at the day's start, OnStageStart). Its next-day
 * button asks to go on (nextDayClicked), whose accept clears the stage and the next day loads; in
 * the tutorial the accept only tells the tutorial, whose pop-up goes on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultScreen : MonoBehaviour, IObserver
{
    [Serializable]
    public class Report
    {
        public Text DayText;
        public Text EnergyText;
        public GameObject nextDayClicked;
    }

    private class Snapshot
    {
        public WorkerPrimaryStatBonus stat = new WorkerPrimaryStatBonus();
        public int[] levels;
        public int level;
    }

    private static ResultScreen _instance;

    public static ResultScreen instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// The root of the result panel, active while the result shows.
    /// </summary>
    public RectTransform controller;
    public Report report;
    public RectTransform agentListParent;
    public ResultScreenAgentSlot agentSlotPrefab;
    public List<ResultScreenAgentSlot> agentSlots = new List<ResultScreenAgentSlot>();

    private readonly Dictionary<AgentModel, Snapshot> _snapshots = new Dictionary<AgentModel, Snapshot>();

    private void Awake()
    {
        _instance = this;
        controller.gameObject.SetActive(false);
        report.nextDayClicked.SetActive(false);
        Notice.instance.Observe(NoticeName.OnStageStart, this);
    }

    private void OnDestroy()
    {
        Notice.instance.Remove(NoticeName.OnStageStart, this);
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.OnStageStart)
        {
            TakeSnapshots();
        }
    }

    /// <summary>
    /// Notes every agent's stats as the day begins.
    /// </summary>
    public void TakeSnapshots()
    {
        _snapshots.Clear();
        foreach (AgentModel agent in AgentManager.instance.GetAgentList())
        {
            Snapshot snapshot = new Snapshot();
            snapshot.stat.hp = agent.primaryStat.hp;
            snapshot.stat.mental = agent.primaryStat.mental;
            snapshot.stat.work = agent.primaryStat.work;
            snapshot.stat.battle = agent.primaryStat.battle;
            snapshot.levels = new[] { agent.originFortitudeLevel, agent.originPrudenceLevel, agent.originTemperanceLevel, agent.originJusticeLevel };
            snapshot.level = agent.level;
            _snapshots[agent] = snapshot;
        }
    }

    /// <summary>
    /// Shows the result of the day; the day's experience grows the agents' stats first.
    /// </summary>
    public void Open()
    {
        controller.gameObject.SetActive(true);
        report.nextDayClicked.SetActive(false);
        report.DayText.text = (PlayerModel.instance.GetDay() + 1).ToString();
        report.EnergyText.text = Mathf.FloorToInt(EnergyModel.instance.GetEnergy()).ToString();
        List<AgentModel> agents = new List<AgentModel>(AgentManager.instance.GetAgentList()).FindAll(a => !a.IsDead());
        foreach (AgentModel agent in agents)
        {
            agent.UpdatePrimaryStat();
        }
        for (int i = 0; i < agents.Count; i++)
        {
            if (i >= agentSlots.Count)
            {
                agentSlots.Add(Instantiate(agentSlotPrefab, agentListParent));
            }
            AgentModel agent = agents[i];
            Snapshot snapshot;
            if (!_snapshots.TryGetValue(agent, out snapshot))
            {
                TakeSnapshots();
                snapshot = _snapshots[agent];
            }
            agentSlots[i].gameObject.SetActive(true);
            agentSlots[i].Init(agent, snapshot.stat, snapshot.levels, snapshot.level);
        }
        for (int i = agents.Count; i < agentSlots.Count; i++)
        {
            agentSlots[i].gameObject.SetActive(false);
        }
    }

    public void OnClickNextDay()
    {
        report.nextDayClicked.SetActive(true);
    }

    public void OnClickNextDayAccept()
    {
        Notice.instance.Send(NoticeName.OnClickNextDayAcceptInResult);
        if (GlobalGameManager.instance.gameMode == GameMode.TUTORIAL)
        {
            return;
        }
        report.nextDayClicked.SetActive(false);
        controller.gameObject.SetActive(false);
        GameManager.currentGameManager.ClearStage();
    }
}
