/*
 * The departments' missions: the static data given to Init, the missions in progress (at most one
 * per department) and the finished ones, cleared or closed. A boss mission is a core suppression.
 * The tutorial's first scenes run a mission of their own that is never saved. A department's first
 * mission starts with the day once its requires are met, a later one from the leader list, which
 * also closes a cleared one. The conditions count the days' notices while the mission is under way;
 * at a day's clear the missions whose goals are met are cleared. A current boss mission starts the
 * department's core suppression with the day.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionManager : IObserver
{
    private static MissionManager _instance;

    public static MissionManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MissionManager();
            }
            return _instance;
        }
    }

    private List<MissionTypeInfo> missionInfos = new List<MissionTypeInfo>();
    private List<Mission> missionsInProgress = new List<Mission>();
    private List<Mission> clearedOrClosedMissions = new List<Mission>();
    private Mission tutorialMission = null;

    private MissionManager()
    {
        Notice.instance.Observe(NoticeName.OnStageStart, this);
        Notice.instance.Observe(NoticeName.OnReleaseWork, this);
        Notice.instance.Observe(NoticeName.OnAgentDead, this);
        Notice.instance.Observe(NoticeName.OnAgentPanic, this);
        Notice.instance.Observe(NoticeName.OnCreatureSuppressed, this);
        Notice.instance.Observe(NoticeName.OnQliphothOverloadLevelChanged, this);
        Notice.instance.Observe(NoticeName.MakeEquipment, this);
    }

    /// <summary>
    /// Takes the static data of every mission.
    /// </summary>
    public void Init(IList<MissionTypeInfo> infos)
    {
        missionInfos = new List<MissionTypeInfo>(infos);
    }

    /// <summary>
    /// A new game: no mission started or finished.
    /// </summary>
    public void ResetData()
    {
        missionsInProgress.Clear();
        clearedOrClosedMissions.Clear();
        tutorialMission = null;
    }

    public bool ExistsFinishedBossMission(SefiraEnum sefira)
    {
        return clearedOrClosedMissions.Exists(x => x.IsBossMission() && x.metaInfo.sefira == sefira);
    }

    public bool ExistsBossMission(SefiraEnum sefira)
    {
        return missionsInProgress.Exists(x => x.IsBossMission() && x.metaInfo.sefira == sefira);
    }

    public bool ExistsBossMission()
    {
        return missionsInProgress.Exists(x => x.IsBossMission());
    }

    public List<Mission> GetClearedOrClosedBossMissions()
    {
        return clearedOrClosedMissions.FindAll(x => x.IsBossMission());
    }

    public int GetClearedOrClosedBossMissionNum()
    {
        return GetClearedOrClosedBossMissions().Count;
    }

    /// <summary>
    /// The department's finished missions other than its boss mission.
    /// </summary>
    public int GetClearedOrClosedMissionNum(SefiraEnum sefira)
    {
        return clearedOrClosedMissions.FindAll(x => !x.IsBossMission() && x.metaInfo.sefira == sefira).Count;
    }

    public Mission GetCurrentSefiraMission(SefiraEnum sefira)
    {
        return missionsInProgress.Find(x => x.metaInfo.sefira == sefira);
    }

    /// <summary>
    /// The department's next mission not yet finished, lowest level first, or null. unmet lists
    /// what still keeps it from starting (prerequisite departments and levels); canStart tells
    /// whether nothing does.
    /// </summary>
    public Mission GetNextMission(SefiraEnum sefira, out List<string> unmet, out bool canStart)
    {
        unmet = new List<string>();
        canStart = false;
        MissionTypeInfo next = null;
        foreach (MissionTypeInfo info in missionInfos)
        {
            if (info.sefira != sefira || IsStartedOrFinished(info.id))
            {
                continue;
            }
            if (next == null || info.sefira_Level < next.sefira_Level)
            {
                next = info;
            }
        }
        if (next == null)
        {
            return null;
        }
        foreach (MissionPrerequisite require in next.requires)
        {
            if (SefiraManager.instance.GetSefiraOpenLevel(require.sefira) < require.level)
            {
                unmet.Add(SefiraName.GetSefiraByEnum(require.sefira) + " " + require.level);
            }
        }
        canStart = unmet.Count == 0 && GetCurrentSefiraMission(sefira) == null;
        return new Mission(next);
    }

    private bool IsStartedOrFinished(int id)
    {
        return missionsInProgress.Exists(x => x.metaInfo.id == id) || clearedOrClosedMissions.Exists(x => x.metaInfo.id == id);
    }

    /// <summary>
    /// The leader list's row of sefira: a cleared mission is closed (the department goes up to the
    /// level after the mission's), else the next mission starts if nothing keeps it.
    /// </summary>
    public void OnClickSefira(SefiraEnum sefira)
    {
        Mission current = GetCurrentSefiraMission(sefira);
        if (current != null)
        {
            if (current.isCleared && current != tutorialMission)
            {
                missionsInProgress.Remove(current);
                clearedOrClosedMissions.Add(current);
                SefiraCharacterModel character = SefiraCharacterManager.instance.GetSefiraCharacter(sefira);
                if (character != null && character.level <= current.metaInfo.sefira_Level)
                {
                    character.level = current.metaInfo.sefira_Level + 1;
                }
                Debug.Log("[Mission] mission " + current.metaInfo.id + " of " + sefira + " closed");
            }
            return;
        }
        List<string> unmet;
        bool canStart;
        Mission next = GetNextMission(sefira, out unmet, out canStart);
        if (next != null && canStart)
        {
            StartMission(next);
        }
    }

    private void StartMission(Mission mission)
    {
        missionsInProgress.Add(mission);
        Debug.Log("[Mission] mission " + mission.metaInfo.id + " of " + mission.metaInfo.sefira + " started");
    }

    /// <summary>
    /// The day is cleared: it counts for CLEAR_DAY, and the missions whose goals are met are
    /// cleared. A boss mission is cleared by its suppression alone.
    /// </summary>
    public void OnClearStage()
    {
        Count(ConditionType.CLEAR_DAY, 1);
        foreach (Mission mission in missionsInProgress)
        {
            if (!mission.isCleared && !mission.IsBossMission() && mission.IsGoalMet())
            {
                mission.isCleared = true;
                Debug.Log("[Mission] mission " + mission.metaInfo.id + " of " + mission.metaInfo.sefira + " cleared");
            }
        }
    }

    private void Count(ConditionType type, int value, SefiraEnum sefira = SefiraEnum.DUMMY)
    {
        foreach (Mission mission in missionsInProgress)
        {
            if (sefira != SefiraEnum.DUMMY && mission.metaInfo.sefira != sefira)
            {
                continue;
            }
            foreach (Condition condition in mission.conditions)
            {
                if (condition.condition_Type == type)
                {
                    condition.current = type == ConditionType.QLIPHOTH_OVERLOAD ? Mathf.Max(condition.current, value) : condition.current + value;
                }
            }
        }
    }

    /// <summary>
    /// The day starts: each opened department's first mission starts, and a current boss mission
    /// not yet cleared starts its suppression.
    /// </summary>
    private void OnStageStart()
    {
        foreach (SefiraCharacterModel character in SefiraCharacterManager.instance.GetList())
        {
            List<string> unmet;
            bool canStart;
            Mission next = GetNextMission(character.sefira, out unmet, out canStart);
            if (character.level > 0 && next != null && next.metaInfo.sefira_Level == 1 && canStart)
            {
                StartMission(next);
            }
        }
        foreach (Mission mission in missionsInProgress)
        {
            if (mission.IsBossMission() && !mission.isCleared && !SefiraBossManager.Instance.IsAnyBossSessionActivated())
            {
                SefiraBossManager.Instance.SetActivatedBoss(mission.metaInfo.sefira, NextKetherStage());
            }
        }
    }

    /// <summary>
    /// Kether's suppression runs its stages in turn: the first one not yet cleared.
    /// </summary>
    private static KetherBossType NextKetherStage()
    {
        for (int i = 0; i < SefiraBossManager.ketherSaveRegions.Length; i++)
        {
            if (!SefiraBossManager.Instance.ClearState[SefiraBossManager.ketherSaveRegions[i]])
            {
                return (KetherBossType)i;
            }
        }
        return KetherBossType.E4;
    }

    public void OnNotice(string notice, params object[] param)
    {
        switch (notice)
        {
            case NoticeName.OnStageStart:
                OnStageStart();
                break;
            case NoticeName.OnReleaseWork:
                // A work counts for its creature's department.
                CreatureModel creature = param.Length > 0 ? param[0] as CreatureModel : null;
                Count(ConditionType.WORK, 1, creature != null && creature.sefiraOrigin != null ? creature.sefiraOrigin.sefiraEnum : SefiraEnum.DUMMY);
                break;
            case NoticeName.OnAgentDead:
                Count(ConditionType.AGENT_DEAD, 1);
                break;
            case NoticeName.OnAgentPanic:
                Count(ConditionType.AGENT_PANIC, 1);
                break;
            case NoticeName.OnCreatureSuppressed:
                Count(ConditionType.SUPPRESS_CREATURE, 1);
                break;
            case NoticeName.OnQliphothOverloadLevelChanged:
                Count(ConditionType.QLIPHOTH_OVERLOAD, CreatureOverloadManager.instance.GetQliphothOverloadLevel());
                break;
            case NoticeName.MakeEquipment:
                Count(ConditionType.MAKE_EQUIPMENT, 1);
                break;
        }
    }

    /// <summary>
    /// The tutorial's mission for Malkut: clear the day.
    /// </summary>
    public void StartTutorialMission()
    {
        if (tutorialMission != null)
        {
            return;
        }
        MissionTypeInfo info = new MissionTypeInfo();
        info.sefira = SefiraEnum.MALKUT;
        info.conditions.Add(new MissionConditionTypeInfo());
        tutorialMission = new Mission(info);
        missionsInProgress.Add(tutorialMission);
    }

    public void RemoveTutorialMission()
    {
        if (tutorialMission != null)
        {
            missionsInProgress.Remove(tutorialMission);
            tutorialMission = null;
        }
    }

    /// <summary>
    /// Missions are saved by id, with the counts of those under way; finished ones keep whether
    /// they were cleared.
    /// </summary>
    public Dictionary<string, object> GetSaveData()
    {
        List<int> inProgress = new List<int>();
        List<int> cleared = new List<int>();
        Dictionary<int, bool> finished = new Dictionary<int, bool>();
        Dictionary<int, List<int>> counts = new Dictionary<int, List<int>>();
        foreach (Mission mission in missionsInProgress)
        {
            if (mission != tutorialMission)
            {
                inProgress.Add(mission.metaInfo.id);
                counts[mission.metaInfo.id] = mission.conditions.ConvertAll(x => x.current);
                if (mission.isCleared)
                {
                    cleared.Add(mission.metaInfo.id);
                }
            }
        }
        foreach (Mission mission in clearedOrClosedMissions)
        {
            finished[mission.metaInfo.id] = mission.isCleared;
        }
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("inProgress", inProgress);
        dic.Add("inProgressCleared", cleared);
        dic.Add("finished", finished);
        dic.Add("counts", counts);
        return dic;
    }

    public void LoadData(Dictionary<string, object> dic)
    {
        ResetData();
        List<int> inProgress = new List<int>();
        List<int> cleared = new List<int>();
        Dictionary<int, bool> finished = new Dictionary<int, bool>();
        GameUtil.TryGetValue(dic, "inProgress", ref inProgress);
        GameUtil.TryGetValue(dic, "inProgressCleared", ref cleared);
        GameUtil.TryGetValue(dic, "finished", ref finished);
        Dictionary<int, List<int>> counts = new Dictionary<int, List<int>>();
        GameUtil.TryGetValue(dic, "counts", ref counts);
        foreach (int id in inProgress)
        {
            Mission mission = MakeMission(id);
            if (mission != null)
            {
                mission.isCleared = cleared.Contains(id);
                List<int> current;
                if (counts.TryGetValue(id, out current))
                {
                    for (int i = 0; i < current.Count && i < mission.conditions.Count; i++)
                    {
                        mission.conditions[i].current = current[i];
                    }
                }
                missionsInProgress.Add(mission);
            }
        }
        foreach (KeyValuePair<int, bool> pair in finished)
        {
            Mission mission = MakeMission(pair.Key);
            if (mission != null)
            {
                mission.isCleared = pair.Value;
                clearedOrClosedMissions.Add(mission);
            }
        }
    }

    private Mission MakeMission(int id)
    {
        MissionTypeInfo info = missionInfos.Find(x => x.id == id);
        if (info == null)
        {
            Debug.LogWarning("[Mission] no data for saved mission " + id);
            return null;
        }
        return new Mission(info);
    }
}
