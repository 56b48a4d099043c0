/*
 * The qliphoth overload of the day: each finished work fills a gauge; when it is full the
 * overload level rises by one and as many contained creatures as the new level (at most all
 * those with a counter) are overloaded. An overloaded creature must be worked on within
 * overloadTime seconds or its counter breaks (CreatureModel.ActivateOverload).
 */
using System.Collections.Generic;
using UnityEngine;

public class CreatureOverloadManager
{
    private static CreatureOverloadManager _instance;

    public static CreatureOverloadManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CreatureOverloadManager();
            }
            return _instance;
        }
    }

    public const float overloadTime = 60f;

    private int _qliphothOverloadLevel = 1;
    private int _overloadGauge;

    public int GetQliphothOverloadLevel()
    {
        return _qliphothOverloadLevel;
    }

    /// <summary>
    /// Works needed to fill the gauge: one per creature in the facility, at least one.
    /// </summary>
    public int GetQliphothOverloadMax()
    {
        return Mathf.Max(1, CreatureManager.instance.GetCreatureList().Length);
    }

    public void OnStageInit()
    {
        _qliphothOverloadLevel = 1;
        _overloadGauge = 0;
    }

    public void AddOverloadGague()
    {
        _overloadGauge++;
        if (_overloadGauge >= GetQliphothOverloadMax())
        {
            _overloadGauge = 0;
            int before = _qliphothOverloadLevel;
            _qliphothOverloadLevel++;
            ActivateOverload(_qliphothOverloadLevel);
            Notice.instance.Send(NoticeName.OnQliphothOverloadLevelChanged, before);
        }
    }

    /// <summary>
    /// Overloads count random contained creatures that have a counter and are not overloaded yet.
    /// </summary>
    private void ActivateOverload(int count)
    {
        List<CreatureModel> candidates = new List<CreatureModel>();
        foreach (CreatureModel creature in CreatureManager.instance.GetCreatureList())
        {
            if (!creature.IsEscaped() && !creature.isOverloaded && creature.script.GetQliphothCounterMax() > 0)
            {
                candidates.Add(creature);
            }
        }
        for (int i = 0; i < count && candidates.Count > 0; i++)
        {
            CreatureModel target = candidates[Random.Range(0, candidates.Count)];
            candidates.Remove(target);
            target.ActivateOverload(_qliphothOverloadLevel, overloadTime, OverloadType.DEFAULT);
        }
    }
}
