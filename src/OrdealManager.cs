/*
 * The ordeals of the day. At the start of the day (OnStageStart) it picks, for each level the day
 * has reached, one ordeal of that level, and the time it comes: dawn, noon and dusk after the
 * seconds of the day's OrdealTimer, midnight when the day's midnight comes. Each fixed step
 * (OnFixedUpdate) it counts the day's time, starts the ordeals whose time has come, runs the
 * started ones and their creatures, and takes the bodies of beaten creatures off the map. An
 * ordeal ends when its last creature is gone. The day's end (OnStageEnd) clears it all.
 */
using System.Collections.Generic;
using UnityEngine;

public class OrdealManager
{
    private static OrdealManager _instance;

    public static OrdealManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new OrdealManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The first day (counted from 0) on which each level comes, dawn to midnight.
    /// </summary>
    public static readonly int[] levelStartDay = { 1, 5, 10, 20 };

    public OrdealTimer timer = new OrdealTimer();
    public float midnightTime;

    private float _elapsed;
    private bool _started;
    private List<OrdealBase> _ordealList = new List<OrdealBase>();
    private List<OrdealBase> _activatedList = new List<OrdealBase>();
    private List<OrdealCreatureModel> _creatureList = new List<OrdealCreatureModel>();

    /// <summary>
    /// The creatures of the started ordeals still standing.
    /// </summary>
    public List<OrdealCreatureModel> GetOrdealCreatureList()
    {
        List<OrdealCreatureModel> list = new List<OrdealCreatureModel>();
        foreach (OrdealCreatureModel creature in _creatureList)
        {
            if (!creature.IsDead())
            {
                list.Add(creature);
            }
        }
        return list;
    }

    public void OnStageStart()
    {
        Clear();
        int day = PlayerModel.instance.GetDay();
        timer = MakeTimer(day);
        midnightTime = RandomEventManager.instance.GetMidnightTime();
        for (int i = 0; i < levelStartDay.Length; i++)
        {
            if (day >= levelStartDay[i])
            {
                AddOrdeal(MakeRandomOrdeal((OrdealLevel)i));
            }
        }
        _started = true;
    }

    /// <summary>
    /// Makes ordeal one of the day's; it starts when its level's time comes.
    /// </summary>
    public void AddOrdeal(OrdealBase ordeal)
    {
        if (ordeal == null)
        {
            return;
        }
        ordeal.OnGameInit();
        _ordealList.Add(ordeal);
    }

    /// <summary>
    /// Dawn at two minutes, noon at five, dusk at eight.
    /// </summary>
    public static OrdealTimer MakeTimer(int day)
    {
        OrdealTimer t = new OrdealTimer();
        t.dawnTime = 120;
        t.noonTime = 300;
        t.duskTime = 480;
        return t;
    }

    public static OrdealBase MakeRandomOrdeal(OrdealLevel level)
    {
        List<OrdealBase> candidates = new List<OrdealBase>();
        switch (level)
        {
            case OrdealLevel.DAWN:
                candidates.Add(new MachineDawnOrdeal());
                candidates.Add(new CircusDawnOrdeal());
                candidates.Add(new BugDawnOrdeal());
                candidates.Add(new OutterGodDawnOrdeal());
                break;
            case OrdealLevel.NOON:
                candidates.Add(new MachineNoonOrdeal());
                candidates.Add(new CircusNoonOrdeal());
                candidates.Add(new OutterGodNoonOrdeal());
                candidates.Add(new ScavengerNoonOrdeal());
                break;
            case OrdealLevel.DUSK:
                candidates.Add(new MachineDuskOrdeal());
                candidates.Add(new CircusDuskOrdeal());
                candidates.Add(new BugDuskOrdeal());
                candidates.Add(new FixerOrdeal());
                break;
            case OrdealLevel.MIDNIGHT:
                candidates.Add(new MachineMidnightOrdeal());
                candidates.Add(new BugMidnightOrdeal());
                candidates.Add(new OutterGodMidnightOrdeal());
                break;
        }
        return candidates[Random.Range(0, candidates.Count)];
    }

    public float GetStartTime(OrdealLevel level)
    {
        switch (level)
        {
            case OrdealLevel.DAWN:
                return timer.dawnTime;
            case OrdealLevel.NOON:
                return timer.noonTime;
            case OrdealLevel.DUSK:
                return timer.duskTime;
        }
        return midnightTime;
    }

    public void OnFixedUpdate()
    {
        if (!_started)
        {
            return;
        }
        _elapsed += Time.deltaTime;
        foreach (OrdealBase ordeal in _ordealList)
        {
            if (!ordeal.IsStarted && !_activatedList.Contains(ordeal) && _elapsed >= GetStartTime(ordeal.level))
            {
                ActivateOrdeal(ordeal);
            }
        }
        // A fault in one ordeal or creature is logged and keeps neither the others nor the day
        // from running.
        foreach (OrdealBase ordeal in new List<OrdealBase>(_activatedList))
        {
            try
            {
                ordeal.FixedUpdate();
            }
            catch (System.Exception e)
            {
                Debug.LogError("[Ordeal] " + ordeal.OrdealName + ": " + e);
            }
        }
        foreach (OrdealCreatureModel creature in new List<OrdealCreatureModel>(_creatureList))
        {
            try
            {
                creature.OnFixedUpdate();
            }
            catch (System.Exception e)
            {
                Debug.LogError("[Ordeal] " + creature.metaInfo.script + ": " + e);
            }
            if (creature.IsDead())
            {
                // Beaten without a word from its script: its ordeal hears it now.
                creature.OrdealBase.OnDie(creature);
                creature.deadTimer -= Time.deltaTime;
                if (creature.deadTimer <= 0f)
                {
                    RemoveOrdealCreature(creature);
                }
            }
        }
    }

    public void ActivateOrdeal(OrdealBase ordeal)
    {
        if (ordeal.IsStarted || _activatedList.Contains(ordeal))
        {
            return;
        }
        _activatedList.Add(ordeal);
        try
        {
            ordeal.OnOrdealStart();
        }
        catch (System.Exception e)
        {
            Debug.LogError("[Ordeal] " + ordeal.OrdealName + " start: " + e);
        }
        // An ordeal that could place no creature is over at once.
        if (ordeal.GetOrdealCreatureList().Count == 0 && !ordeal.IsEnded)
        {
            ordeal.OnOrdealEnd();
        }
    }

    /// <summary>
    /// Puts a creature on the map: OrdealManager updates it and the creature layer shows it.
    /// </summary>
    public void AddOrdealCreature(OrdealCreatureModel creature)
    {
        _creatureList.Add(creature);
        if (CreatureLayer.currentLayer != null)
        {
            try
            {
                CreatureLayer.currentLayer.AddCreature(creature);
            }
            catch (System.Exception e)
            {
                Debug.LogError("[Ordeal] view of " + creature.metaInfo.script + " failed: " + e);
            }
        }
        // It comes in the middle of the day: its script starts as the day's creatures did at theirs.
        creature.script.OnStageStart();
    }

    public void OnOrdealCreatureDie(OrdealCreatureModel creature)
    {
        if (creature.deadTimer <= 0f)
        {
            creature.deadTimer = OrdealCreatureModel.deadRemoveTime;
        }
    }

    public void RemoveOrdealCreature(OrdealCreatureModel creature)
    {
        _creatureList.Remove(creature);
        creature.ClearCommand();
        creature.GetMovableNode().SetActive(false);
        if (CreatureLayer.currentLayer != null)
        {
            CreatureLayer.currentLayer.RemoveCreature(creature);
        }
    }

    public void OnOrdealEnd(OrdealBase ordeal)
    {
        _activatedList.Remove(ordeal);
    }

    public void OnStageEnd()
    {
        Clear();
    }

    private void Clear()
    {
        foreach (OrdealCreatureModel creature in new List<OrdealCreatureModel>(_creatureList))
        {
            RemoveOrdealCreature(creature);
        }
        _creatureList.Clear();
        _ordealList.Clear();
        _activatedList.Clear();
        _elapsed = 0f;
        _started = false;
    }
}
