/*
 * The departments' missions: the static data given to Init, the missions in progress (at most one
 * per department) and the finished ones, cleared or closed. A boss mission is a core suppression.
 * The tutorial's first scenes run a mission of their own that is never saved.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionManager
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
    /// Missions are saved by id; finished ones keep whether they were cleared.
    /// </summary>
    public Dictionary<string, object> GetSaveData()
    {
        List<int> inProgress = new List<int>();
        List<int> cleared = new List<int>();
        Dictionary<int, bool> finished = new Dictionary<int, bool>();
        foreach (Mission mission in missionsInProgress)
        {
            if (mission != tutorialMission)
            {
                inProgress.Add(mission.metaInfo.id);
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
        foreach (int id in inProgress)
        {
            Mission mission = MakeMission(id);
            if (mission != null)
            {
                mission.isCleared = cleared.Contains(id);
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
