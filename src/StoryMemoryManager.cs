/*
 * Computes lists of unlocked story ids from live progress in GlobalEtcDataModel and
 * MissionManager, building a new list on each call. A lazily created singleton gives access. Day
 * stories are numeric strings, seed stories are boss keys plus "51", and sefira stories are intro
 * ids built from a per-sefira prefix and a number from 1 to 6.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using SimpleJSON;


/// <summary>
/// 스토리 진행 데이터를 가진다.
/// </summary>
public class StoryMemoryManager {
    /// <summary>
    /// 글로벌 레퍼런스.
    /// </summary>
    static StoryMemoryManager _instance;

    /// <summary>
    /// 저장 버전.
    /// </summary>
    const string _saveVer = "story1";
    /// <summary>
    /// 저장할 파일명.
    /// </summary>
    const string _filename = "saveStory.dat";
    /// <summary>
    /// 저장 대상 모음.
    /// </summary>
    HashSet<string> _unlockedStorySet = new HashSet<string> ();

    /// <summary>
    /// 글로벌 레퍼런스.
    /// </summary>
    public static StoryMemoryManager instance {
        get {
            // The instance is created on first access and reused for all later calls.
            if (_instance == null) {
                _instance = new StoryMemoryManager ();
            }
            return _instance;
        }
    }
    string saveFileName {
        get { return Application.persistentDataPath + "/" + _filename; }
    }


    /// <summary>
    /// 열어놓은 날짜 스토리 목록을 획득
    /// </summary>
    public List<string> GetUnlockedDayStoryList()
    {
        List<string> result = new List<string>();
        // Capped at 50: unlockedMaxDay 7 gives "1" to "7", 60 gives "1" to "50", and zero or a
        // negative value gives an empty list.
        int day = Mathf.Min(GlobalEtcDataModel.instance.unlockedMaxDay, 50);
        for(int i = 1; i <= day; ++i)
        {
            result.Add(i.ToString());
        }
        return result;
    }
    /// <summary>
    /// 열어놓은 시드 날짜 스토리 목록을 획득
    /// </summary>
    public List<string> GetUnlockedSeedStoryList()
    {
        List<string> result = new List<string>();
        // Queried before branching, but only the third branch reads it.
        int clearedNum = MissionManager.instance.GetClearedOrClosedBossMissionNum();
        // Order matters: the hidden ending is checked before the true ending, and only it adds
        // "51" after the six boss ids.
        if(GlobalEtcDataModel.instance.hiddenEndingDone)
        {
            result.Add("boss_first");
            result.Add("boss_second");
            result.Add("boss_third");
            result.Add("boss_fourth");
            result.Add("boss_fifth");
            result.Add("boss_sixth");
            result.Add("51");
        }
        else if (GlobalEtcDataModel.instance.trueEndingDone)
        {
            result.Add("boss_first");
            result.Add("boss_second");
            result.Add("boss_third");
            result.Add("boss_fourth");
            result.Add("boss_fifth");
            result.Add("boss_sixth");
        }
        else if (MissionManager.instance.ExistsBossMission() || clearedNum > 0)
        {
            result.Add("boss_first");
            // Thresholds are 1, 3, 5, 7 and 9 cleared, so clearedNum 4 yields boss_first,
            // boss_second and boss_third.
            if (clearedNum >= 1)
            {
                result.Add("boss_second");
            }
            if(clearedNum >= 3)
            {
                result.Add("boss_third");
            }
            if (clearedNum >= 5)
            {
                result.Add("boss_fourth");
            }
            if (clearedNum >= 7)
            {
                result.Add("boss_fifth");
            }
            if (clearedNum >= 9)
            {
                result.Add("boss_sixth");
            }
        }
        return result;
    }
    /// <summary>
    /// 열어놓은 특정 세피라 스토리 목록을 획득
    /// </summary>
    public List<string> GetUnlockedSefiraStoryList(SefiraEnum sefira)
    {
        List<string> result = new List<string>();
        string id = string.Empty;
        switch (sefira)
        {
            case SefiraEnum.MALKUT:
                id = "malkuth";
                break;
            case SefiraEnum.YESOD:
                id = "yesod";
                break;

            case SefiraEnum.NETZACH:
                id = "netzach";
                break;
            case SefiraEnum.HOD:
                id = "hod";
                break;
            // Both Tiphereth values share the "tiphereth" prefix.
            case SefiraEnum.TIPERERTH1:
            case SefiraEnum.TIPERERTH2:
                id = "tiphereth";
                break;
            case SefiraEnum.GEBURAH:
                id = "gebura";
                break;
            case SefiraEnum.CHESED:
                id = "chesed";
                break;
            case SefiraEnum.CHOKHMAH:
                id = "hokma";
                break;
            case SefiraEnum.BINAH:
                id = "binah";
                break;
            // Any other enum value returns the empty list before MissionManager is queried.
            default:
                return result;
        }
        // A finished boss mission unlocks all six intros regardless of the clear count.
        if(MissionManager.instance.ExistsFinishedBossMission(sefira))
        {
            for (int i = 1; i <= 6; ++i)
            {
                // For example "hod" and 3 give "hod3_intro".
                string storyId = id + i + "_intro";
                result.Add(storyId);
            }
        }
        else
        {
            int normalClearNum = 0;
            normalClearNum += MissionManager.instance.GetClearedOrClosedMissionNum(sefira);
            // An active current mission unlocks one intro beyond the cleared count.
            if (MissionManager.instance.GetCurrentSefiraMission(sefira) != null)
                normalClearNum += 1;
            // Capped at six intros: 5 cleared plus a current mission gives 6, and 6 plus a current
            // mission is also held at 6.
            normalClearNum = Mathf.Min(normalClearNum, 6);
            for (int i = 1; i <= normalClearNum; ++i)
            {
                string storyId = id + i + "_intro";
                result.Add(storyId);
            }
        }

        return result;
    }
}
