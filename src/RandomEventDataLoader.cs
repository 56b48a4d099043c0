/*
 * Reads the random events' data, json/RandomEventList under Resources: a JSON list of
 * RandomEventInfo objects with their fields as named there (id, script, type, rank, color, the text
 * tables by language, independentCondition and conditions), and hands it to RandomEventManager.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public static class RandomEventDataLoader
{
    public const string dataSrc = "json/RandomEventList";

    /// <summary>
    /// Gives RandomEventManager its data once; later calls change nothing.
    /// </summary>
    public static void Load()
    {
        if (RandomEventManager.instance.IsLoadedInfo)
        {
            return;
        }
        Dictionary<long, RandomEventInfo> data = new Dictionary<long, RandomEventInfo>();
        TextAsset asset = Resources.Load<TextAsset>(dataSrc);
        if (asset == null)
        {
            Debug.LogError("[RandomEvent] cannot load " + dataSrc);
        }
        else
        {
            foreach (RandomEventInfo info in JsonMapper.ToObject<List<RandomEventInfo>>(asset.text))
            {
                data[info.id] = info;
            }
        }
        RandomEventManager.instance.InfoInit(data);
    }
}
