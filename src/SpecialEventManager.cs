/*
 * The special events of the day (EventGenInfo: the boss bird's from day 20 on) and the creatures
 * events put on the map (AddCreature: an EventCreatureModel of a creature type of the data, shown
 * by the creature layer). At the start of the day the day's events are made and started; each
 * fixed step runs the started events and the event creatures; an event that ends (EventEnd) takes
 * its creatures off the map, and the day's end clears everything.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpecialEventManager
{
    private static SpecialEventManager _instance;

    public static SpecialEventManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SpecialEventManager();
            }
            return _instance;
        }
    }

    private List<EventBase> _eventList = new List<EventBase>();
    private List<EventCreatureModel> _creatureList = new List<EventCreatureModel>();

    public void OnStageStart()
    {
        Clear();
        _eventList = EventGenInfo.GenerateEvents(PlayerModel.instance.GetDay());
        foreach (EventBase e in _eventList)
        {
            e.OnGameInit();
            StartEvent(e);
        }
    }

    /// <summary>
    /// The day's started event of the type; null when there is none.
    /// </summary>
    public EventBase GetStartedEvent(EventBase.EventType type)
    {
        return _eventList.Find(x => x.type == type && x.isStarted);
    }

    public bool StartEvent(EventBase e)
    {
        if (!e.IsStartable())
        {
            return false;
        }
        e.isStarted = true;
        e.OnEventStart();
        return true;
    }

    public void OnFixedUpdate()
    {
        foreach (EventBase e in new List<EventBase>(_eventList))
        {
            if (e.isStarted)
            {
                e.FixedUpdate();
            }
        }
        foreach (EventCreatureModel creature in new List<EventCreatureModel>(_creatureList))
        {
            creature.OnFixedUpdate();
        }
    }

    /// <summary>
    /// A creature of the type metadataId of the creature data, escaped on node and owned by
    /// owner; null when the data has no such type.
    /// </summary>
    public EventCreatureModel AddCreature(long metadataId, MapNode node, EventBase owner)
    {
        CreatureTypeInfo info = CreatureTypeList.instance.GetData(metadataId);
        if (info == null || node == null)
        {
            Debug.LogError("[SpecialEvent] cannot place creature " + metadataId);
            return null;
        }
        EventCreatureModel creature = new EventCreatureModel(CreatureManager.instance.NextInstanceId());
        creature.observeInfo = new CreatureObserveInfoModel(metadataId);
        creature.SetCurrentNode(node);
        creature.GetMovableNode().SetActive(true);
        PassageObjectModel passage = node.GetAttachedPassage();
        creature.sefiraOrigin = passage == null ? null : passage.GetSefira();
        creature.sefira = creature.sefiraOrigin;
        creature.sefiraNum = creature.sefira == null ? string.Empty : creature.sefira.indexString;
        creature.SetEventBase(owner);
        creature.SetMetaInfo(info);
        _creatureList.Add(creature);
        if (CreatureLayer.currentLayer != null)
        {
            try
            {
                CreatureLayer.currentLayer.AddCreature(creature);
            }
            catch (System.Exception e)
            {
                Debug.LogError("[SpecialEvent] view of " + info.script + " failed: " + e);
            }
        }
        return creature;
    }

    public void RemoveCreature(EventCreatureModel creature)
    {
        _creatureList.Remove(creature);
        creature.OnDestroy();
        if (CreatureLayer.currentLayer != null)
        {
            CreatureLayer.currentLayer.RemoveCreature(creature);
        }
    }

    /// <summary>
    /// The event is over: its creatures leave the map.
    /// </summary>
    public void OnEventEnd(EventBase e)
    {
        foreach (EventCreatureModel creature in new List<EventCreatureModel>(_creatureList))
        {
            if (creature.eventBase == e)
            {
                RemoveCreature(creature);
            }
        }
    }

    public void OnStageEnd()
    {
        Clear();
    }

    private void Clear()
    {
        foreach (EventBase e in _eventList)
        {
            e.OnDestroy();
        }
        _eventList.Clear();
        foreach (EventCreatureModel creature in new List<EventCreatureModel>(_creatureList))
        {
            RemoveCreature(creature);
        }
    }
}
