/*
 * Holds game-wide progress in one lazily created shared instance: tutorial state, day-one clear
 * count, highest unlocked day, ending flags, a cube balance and a unit id counter.
 * GetGlobalSaveData packs the saved fields into a string-keyed dictionary, and LoadGlobalData
 * reads the same keys back. The constructor resets progress, so a fresh instance starts as a new
 * game until saved data is loaded.
 */
using System.Collections.Generic;

public class GlobalEtcDataModel
{
    // Static Members

    private static GlobalEtcDataModel _instance;
    /// <summary>
    /// The first access creates the instance, and every later access returns that same object.
    /// </summary>
    public static GlobalEtcDataModel instance
    {
        get
        {
            if(_instance == null)
                _instance = new GlobalEtcDataModel();

            return _instance;
        }
    }

    // Public Members

    
    public int day1clearCount;
    public bool tutorialDone;

    public int cube;

    public int unlockedMaxDay; // 해금된 day 중 가장 높은 day
    public bool ending1Done;
    public bool ending2Done;
    public bool ending3Done;
    public bool trueEndingDone;
    public bool hiddenEndingDone;

    long _nextUnitInstanceId = 1;

    // Private Members

    private GlobalEtcDataModel()
    {
        ResetGlobalData();
    }

    // Public Functions

    public Dictionary<string, object> GetGlobalSaveData()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();

        dic.Add("day1clearCount", day1clearCount);
        dic.Add("tutorialDone", tutorialDone);
        dic.Add("nextUnitInstanceId", _nextUnitInstanceId);

        dic.Add("unlockedMaxDay", unlockedMaxDay);
        dic.Add("ending1Done", ending1Done);
        dic.Add("ending2Done", ending2Done);
        dic.Add("ending3Done", ending3Done);
        dic.Add("trueEndingDone", trueEndingDone);
        dic.Add("hiddenEndingDone", hiddenEndingDone);

        return dic;
    }
    
    /// <summary>
    /// Key names must match those written by GetGlobalSaveData.
    /// </summary>
    public void LoadGlobalData(Dictionary<string, object> dic)
    {
        GameUtil.TryGetValue<int>(dic, "day1clearCount", ref this.day1clearCount);
        GameUtil.TryGetValue<bool>(dic, "tutorialDone", ref this.tutorialDone);
        GameUtil.TryGetValue<long>(dic, "nextUnitInstanceId", ref this._nextUnitInstanceId);

        GameUtil.TryGetValue<int>(dic, "unlockedMaxDay", ref this.unlockedMaxDay);
        GameUtil.TryGetValue<bool>(dic, "ending1Done", ref this.ending1Done);
        GameUtil.TryGetValue<bool>(dic, "ending2Done", ref this.ending2Done);
        GameUtil.TryGetValue<bool>(dic, "ending3Done", ref this.ending3Done);
        GameUtil.TryGetValue<bool>(dic, "trueEndingDone", ref this.trueEndingDone);
        GameUtil.TryGetValue<bool>(dic, "hiddenEndingDone", ref this.hiddenEndingDone);
    }

    /// <summary>
    /// 신작시 초기화 처리
    /// </summary>
    public void ResetGlobalData()
    {
        // Leaves cube and the unit id counter untouched.
        this.day1clearCount = 0;
        this.unlockedMaxDay = 0;
        this.tutorialDone = false;

        this.ending1Done = false;
        this.ending2Done = false;
        this.ending3Done = false;
        this.trueEndingDone = false;
        this.hiddenEndingDone = false;
    }

    /// <summary>
    /// day 클리어시 최대해금 day를 갱신해줍니다.
    /// </summary>
    /// <param name="day"></param>
    public void UpdateUnlockedMaxDay(int day)
    {
        // Only ever raises the value: with unlockedMaxDay at 3, day 2 leaves it at 3 and day 5
        // sets it to 5.
        if(day > unlockedMaxDay)
            unlockedMaxDay = day;
    }

    public void AddCube(int v)
    {
        cube += v;
    }

    public void SubCube(int v)
    {
        // Nothing here checks the balance, so cube can go below zero unless callers check first.
        cube -= v;
    }

    public long NextUnitInstanceId()
    {
        // Post-increment returns the current value and then advances it, so from the initial 1,
        // calls return 1 and then 2. Saving the counter lets a restored game continue numbering
        // where it stopped.
        return _nextUnitInstanceId++;
    }
}
