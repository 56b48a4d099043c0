/*
 * The creatures of the facility, each in a containment room of a department. OnStageInit adds the
 * day's new creature (chosen by CreatureGenerateInfoManager) to a free room of an opened
 * department; the day's start, end and release are passed on to every creature. The observation
 * records of every creature type met so far are kept here too, and both are saved with the game.
 */
using System.Collections.Generic;
using UnityEngine;
using CreatureGenerate;

public class CreatureManager
{
    private static CreatureManager _instance;

    public static CreatureManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CreatureManager();
            }
            return _instance;
        }
    }

    private List<CreatureModel> _creatureList = new List<CreatureModel>();
    private Dictionary<long, CreatureObserveInfoModel> _observeInfoDic = new Dictionary<long, CreatureObserveInfoModel>();
    private long _nextInstanceId = 1;

    /// <summary>
    /// The last day a new creature was added on, so loading a day again adds none.
    /// </summary>
    private int _lastGeneratedDay = -1;

    public long NextInstanceId()
    {
        return _nextInstanceId++;
    }

    /// <summary>
    /// A copy, so callers may add or remove creatures while going through it.
    /// </summary>
    public CreatureModel[] GetCreatureList()
    {
        return _creatureList.ToArray();
    }

    /// <summary>
    /// The creature of a type in the facility, or null.
    /// </summary>
    public CreatureModel FindCreature(long metadataId)
    {
        foreach (CreatureModel creature in _creatureList)
        {
            if (creature.metadataId == metadataId)
            {
                return creature;
            }
        }
        return null;
    }

    public CreatureObserveInfoModel GetObserveInfo(long metadataId)
    {
        CreatureObserveInfoModel info;
        if (!_observeInfoDic.TryGetValue(metadataId, out info))
        {
            info = new CreatureObserveInfoModel(metadataId);
            _observeInfoDic.Add(metadataId, info);
        }
        return info;
    }

    #region rooms

    /// <summary>
    /// The containment rooms of a department, one node each, left to right in the data.
    /// </summary>
    public static List<MapNode> GetRoomNodes(Sefira sefira)
    {
        List<MapNode> rooms = new List<MapNode>();
        foreach (PassageObjectModel passage in sefira.passageList)
        {
            if (passage.IsIsolate() && passage.GetNodeList().Length > 0)
            {
                rooms.Add(passage.GetNodeList()[0]);
            }
        }
        return rooms;
    }

    private bool IsRoomUsed(MapNode room)
    {
        foreach (CreatureModel creature in _creatureList)
        {
            if (creature.roomNode == room)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A free room of sefira, or of the opened departments in their order when sefira is null;
    /// null when all are taken.
    /// </summary>
    public MapNode GetFreeRoom(Sefira sefira)
    {
        Sefira[] sefiras = sefira == null ? PlayerModel.instance.GetOpenedAreaList() : new Sefira[] { sefira };
        foreach (Sefira candidate in sefiras)
        {
            foreach (MapNode room in GetRoomNodes(candidate))
            {
                if (!IsRoomUsed(room))
                {
                    return room;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Puts a creature of the type in room; null if the type is unknown.
    /// </summary>
    public CreatureModel AddCreature(long metadataId, MapNode room)
    {
        CreatureTypeInfo info = CreatureTypeList.instance.GetData(metadataId);
        if (info == null || room == null)
        {
            Debug.LogError("[Creature] cannot place creature " + metadataId);
            return null;
        }
        CreatureModel creature = new CreatureModel(NextInstanceId());
        creature.observeInfo = GetObserveInfo(metadataId);
        creature.SetRoom(room);
        creature.SetFaction(FactionTypeList.StandardFaction.IdleCreature);
        creature.SetMetaInfo(info);
        _creatureList.Add(creature);
        Debug.Log("[Creature] " + info.codeId + " placed in " + room.GetId());
        return creature;
    }

    /// <summary>
    /// A random creature whose room is in another department than model's, or null.
    /// </summary>
    public CreatureModel PickOtherSefiraCreatureByRandom(CreatureModel model)
    {
        List<CreatureModel> candidates = new List<CreatureModel>();
        foreach (CreatureModel creature in _creatureList)
        {
            if (creature != model && creature.sefiraOrigin != model.sefiraOrigin)
            {
                candidates.Add(creature);
            }
        }
        if (candidates.Count == 0)
        {
            return null;
        }
        return candidates[Random.Range(0, candidates.Count)];
    }

    /// <summary>
    /// Swaps the rooms of two creatures.
    /// </summary>
    public void ChangeCreaturePos(CreatureModel a, CreatureModel b)
    {
        MapNode roomA = a.roomNode;
        a.SetRoom(b.roomNode);
        b.SetRoom(roomA);
    }

    #endregion

    #region work count

    public int GetSefiraWorkCount(Sefira sefira)
    {
        int count = 0;
        foreach (CreatureModel creature in _creatureList)
        {
            if (creature.sefiraOrigin == sefira)
            {
                count += creature.workCount;
            }
        }
        return count;
    }

    public int GetSefiraMaxWorkCount(Sefira sefira)
    {
        int count = 0;
        foreach (CreatureModel creature in _creatureList)
        {
            if (creature.sefiraOrigin == sefira)
            {
                count += creature.GetMaxWorkCount();
            }
        }
        return count;
    }

    #endregion

    #region day

    /// <summary>
    /// Before the day: on a day not yet set up, the day's new creature goes to a free room.
    /// </summary>
    public void OnStageInit()
    {
        int day = PlayerModel.instance.GetDay();
        if (day > _lastGeneratedDay)
        {
            _lastGeneratedDay = day;
            AddGeneratedCreature(null);
        }
        CreatureOverloadManager.instance.OnStageInit();
    }

    /// <summary>
    /// Puts the first creature offered for the day in a free room of sefira (of any opened
    /// department when null); null when there is no room or nothing to offer.
    /// </summary>
    public CreatureModel AddGeneratedCreature(Sefira sefira)
    {
        MapNode room = GetFreeRoom(sefira);
        if (room == null)
        {
            return null;
        }
        CreatureGenerateInfoManager.Instance.Init();
        List<long> offered = CreatureGenerateInfoManager.Instance.GetCreature(PlayerModel.instance.GetDay());
        return offered.Count == 0 ? null : AddCreature(offered[0], room);
    }

    public void OnStageStart()
    {
        foreach (CreatureModel creature in new List<CreatureModel>(_creatureList))
        {
            creature.OnStageStart();
        }
    }

    /// <summary>
    /// The day is over: each creature's day ends, then its stage is released.
    /// </summary>
    public void OnStageRelease()
    {
        foreach (CreatureModel creature in new List<CreatureModel>(_creatureList))
        {
            creature.OnStageEnd();
            creature.OnStageRelease();
        }
    }

    public void Clear()
    {
        _creatureList.Clear();
        _observeInfoDic.Clear();
        _nextInstanceId = 1;
        _lastGeneratedDay = -1;
    }

    #endregion

    #region save

    public Dictionary<string, object> GetSaveData()
    {
        List<Dictionary<string, object>> creatures = new List<Dictionary<string, object>>();
        foreach (CreatureModel creature in _creatureList)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("metadataId", creature.metadataId);
            data.Add("room", creature.roomNode.GetId());
            if (creature.script.HasScriptSaveData())
            {
                creature.script.SaveScriptData();
            }
            creatures.Add(data);
        }
        Dictionary<long, Dictionary<string, object>> observe = new Dictionary<long, Dictionary<string, object>>();
        foreach (KeyValuePair<long, CreatureObserveInfoModel> pair in _observeInfoDic)
        {
            observe.Add(pair.Key, pair.Value.GetSaveData());
        }
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("creatures", creatures);
        dic.Add("observe", observe);
        dic.Add("lastGeneratedDay", _lastGeneratedDay);
        return dic;
    }

    public void LoadData(Dictionary<string, object> dic)
    {
        Clear();
        Dictionary<long, Dictionary<string, object>> observe = null;
        if (GameUtil.TryGetValue(dic, "observe", ref observe))
        {
            foreach (KeyValuePair<long, Dictionary<string, object>> pair in observe)
            {
                GetObserveInfo(pair.Key).LoadData(pair.Value);
            }
        }
        GameUtil.TryGetValue(dic, "lastGeneratedDay", ref _lastGeneratedDay);
        List<Dictionary<string, object>> creatures = null;
        if (GameUtil.TryGetValue(dic, "creatures", ref creatures))
        {
            foreach (Dictionary<string, object> data in creatures)
            {
                long metadataId = 0;
                string room = null;
                GameUtil.TryGetValue(data, "metadataId", ref metadataId);
                GameUtil.TryGetValue(data, "room", ref room);
                CreatureModel creature = AddCreature(metadataId, MapGraph.instance.GetNodeById(room));
                if (creature != null && creature.script.HasScriptSaveData())
                {
                    creature.script.LoadScriptData();
                }
            }
        }
    }

    #endregion
}
