/*
 * Holds the views of the creatures (CreatureUnit) and of the creatures they make
 * (ChildCreatureUnit). When the day is set up (OnInitGameManager) and when it starts
 * (OnStageStart) it makes the views the creatures of CreatureManager lack, each with its
 * containment room (the prefab Unit/IsolateRoom, standing at the creature's room node), and drops
 * those of creatures that are gone; a child gets its view when its maker adds it
 * (AddChildCreature). When the day is released the views go. A view is bound to its creature
 * (CreatureModel.SetUnit, which lets the creature's script set its look up) once its parts are
 * awake. The last layer woken is currentLayer; IsolateRoomUIData is the rooms' art.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreatureLayer : MonoBehaviour, IObserver
{
    public const string creaturePrefabSrc = "Unit/CreatureUnit";
    public const string childPrefabSrc = "Unit/ChildCreatureUnit";
    public const string roomPrefabSrc = "Unit/IsolateRoom";

    public static CreatureLayer currentLayer;

    private static IsolateRoomUIData _isolateRoomUIData;

    private List<CreatureUnit> creatureList = new List<CreatureUnit>();

    /// <summary>
    /// Next stacking slot; it wraps at 1000 so that z offsets stay within 0 to -0.999.
    /// </summary>
    private int zCount;

    public static IsolateRoomUIData IsolateRoomUIData
    {
        get
        {
            if (_isolateRoomUIData == null)
            {
                _isolateRoomUIData = new IsolateRoomUIData();
            }
            return _isolateRoomUIData;
        }
    }

    void Awake()
    {
        currentLayer = this;
    }

    void OnDestroy()
    {
        if (currentLayer == this)
        {
            currentLayer = null;
        }
    }

    void OnEnable()
    {
        Notice.instance.Observe(NoticeName.OnInitGameManager, this);
        Notice.instance.Observe(NoticeName.OnStageStart, this);
        Notice.instance.Observe(NoticeName.OnReleaseGameManager, this);
    }

    void OnDisable()
    {
        Notice.instance.Remove(NoticeName.OnInitGameManager, this);
        Notice.instance.Remove(NoticeName.OnStageStart, this);
        Notice.instance.Remove(NoticeName.OnReleaseGameManager, this);
    }

    public CreatureUnit AddCreature(CreatureModel creature)
    {
        CreatureUnit unit = MakeUnit<CreatureUnit>(creaturePrefabSrc, creature, creature.metaInfo.script);
        if (creature.roomNode != null)
        {
            GameObject obj = Prefab.LoadPrefab(roomPrefabSrc);
            obj.name = "IsolateRoom " + creature.metaInfo.name;
            obj.transform.SetParent(transform, false);
            obj.transform.localPosition = creature.roomNode.GetPosition();
            unit.room = obj.GetComponent<IsolateRoom>();
        }
        creature.SetUnit(unit);
        if (unit.room != null)
        {
            unit.room.Init(unit);
        }
        return unit;
    }

    /// <summary>
    /// The child's view: its own prefab when it names one, else the one of its script.
    /// </summary>
    public ChildCreatureUnit AddChildCreature(ChildCreatureModel child)
    {
        string animName = string.IsNullOrEmpty(child.prefabName) ? child.script.GetType().Name : child.prefabName;
        ChildCreatureUnit unit = MakeUnit<ChildCreatureUnit>(childPrefabSrc, child, animName);
        child.SetUnit(unit);
        return unit;
    }

    private T MakeUnit<T>(string prefabSrc, CreatureModel creature, string animName) where T : CreatureUnit
    {
        GameObject obj = Prefab.LoadPrefab(prefabSrc);
        obj.SetActive(false);
        obj.name = "Creature " + creature.metaInfo.name;
        obj.transform.SetParent(transform, false);
        T unit = obj.GetComponent<T>();
        unit.zValue = -zCount * 0.001f;
        zCount = (zCount + 1) % 1000;
        unit.Init(creature, animName);
        obj.SetActive(true);
        creatureList.Add(unit);
        return unit;
    }

    public void RemoveCreature(CreatureModel creature)
    {
        CreatureUnit unit = creatureList.Find(x => x.model == creature);
        if (unit == null)
        {
            return;
        }
        creatureList.Remove(unit);
        Destroy(unit.gameObject);
    }

    /// <summary>
    /// The view of the creature or child with that instance id; null when it has none.
    /// </summary>
    public CreatureUnit GetCreature(long instanceId)
    {
        return creatureList.Find(x => x.model.instanceId == instanceId);
    }

    /// <summary>
    /// Makes the views the creatures of CreatureManager and their living children lack, and drops
    /// those of creatures no longer there (neither there nor among the ordeals'), children with
    /// their makers.
    /// </summary>
    public void UpdateUnits()
    {
        List<CreatureModel> creatures = new List<CreatureModel>(CreatureManager.instance.GetCreatureList());
        creatures.AddRange(OrdealManager.instance.GetOrdealCreatureList().ConvertAll(x => (CreatureModel)x));
        foreach (CreatureUnit unit in new List<CreatureUnit>(creatureList))
        {
            ChildCreatureModel child = unit.model as ChildCreatureModel;
            if (!creatures.Contains(child != null ? child.parent : unit.model))
            {
                RemoveCreature(unit.model);
            }
        }
        foreach (CreatureModel creature in creatures)
        {
            if (GetCreature(creature.instanceId) == null)
            {
                AddCreature(creature);
            }
            foreach (ChildCreatureModel child in creature.GetAliveChilds())
            {
                if (GetCreature(child.instanceId) == null)
                {
                    // Made before the layer was there: its maker has placed it long ago.
                    AddChildCreature(child).init = true;
                }
            }
        }
    }

    public void Clear()
    {
        foreach (CreatureUnit unit in creatureList)
        {
            Destroy(unit.gameObject);
        }
        creatureList.Clear();
        zCount = 0;
    }

    public void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.OnInitGameManager || notice == NoticeName.OnStageStart)
        {
            UpdateUnits();
        }
        else if (notice == NoticeName.OnReleaseGameManager)
        {
            Clear();
        }
    }
}
