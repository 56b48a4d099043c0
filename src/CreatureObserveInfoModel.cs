/*
 * What the facility has learned of one creature type: the regions of its record opened so far
 * (each bought at the cost its data gives), its observation level, how long and how often it was
 * used as a tool, and the data its script keeps between days. It outlives the day and is saved
 * with the game.
 */
using System.Collections.Generic;

public class CreatureObserveInfoModel
{
    /// <summary>
    /// Levels a creature has when its data names none.
    /// </summary>
    public const int defaultMaxObserveLevel = 4;

    public long creatureTypeId;
    public int observeProgress;
    public int totalKitUseCount;
    public float totalKitUseTime;

    /// <summary>
    /// The script's own saved data (CreatureBase.SaveScriptData).
    /// </summary>
    public Dictionary<string, object> scriptData;

    private Dictionary<string, bool> _observed = new Dictionary<string, bool>();

    public CreatureObserveInfoModel(long creatureTypeId)
    {
        this.creatureTypeId = creatureTypeId;
    }

    public bool GetObserveState(string region)
    {
        bool observed;
        return _observed.TryGetValue(region, out observed) && observed;
    }

    /// <summary>
    /// The cost of opening region, from the creature's data; 0 when the data names none.
    /// </summary>
    public int GetObserveCost(string region)
    {
        CreatureTypeInfo info = CreatureTypeList.instance.GetData(creatureTypeId);
        if (info != null && info.observeData != null)
        {
            foreach (ObserveInfoData data in info.observeData)
            {
                if (data.regionName == region)
                {
                    return data.observeCost;
                }
            }
        }
        return 0;
    }

    public void OnObserveRegion(string region)
    {
        _observed[region] = true;
    }

    public int GetMaxObserveLevel()
    {
        CreatureTypeInfo info = CreatureTypeList.instance.GetData(creatureTypeId);
        return info != null && info.MaxObserveLevel > 0 ? info.MaxObserveLevel : defaultMaxObserveLevel;
    }

    public void AddObservationLevel()
    {
        if (observeProgress < GetMaxObserveLevel())
        {
            observeProgress++;
        }
    }

    public Dictionary<string, object> GetSaveData()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("observeProgress", observeProgress);
        dic.Add("totalKitUseCount", totalKitUseCount);
        dic.Add("totalKitUseTime", totalKitUseTime);
        dic.Add("observed", new Dictionary<string, bool>(_observed));
        if (scriptData != null)
        {
            dic.Add("scriptData", scriptData);
        }
        return dic;
    }

    public void LoadData(Dictionary<string, object> dic)
    {
        GameUtil.TryGetValue(dic, "observeProgress", ref observeProgress);
        GameUtil.TryGetValue(dic, "totalKitUseCount", ref totalKitUseCount);
        GameUtil.TryGetValue(dic, "totalKitUseTime", ref totalKitUseTime);
        Dictionary<string, bool> observed = null;
        if (GameUtil.TryGetValue(dic, "observed", ref observed))
        {
            _observed = new Dictionary<string, bool>(observed);
        }
        GameUtil.TryGetValue(dic, "scriptData", ref scriptData);
    }
}
