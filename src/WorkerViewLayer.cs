/*
 * The body shared by the layers of worker views (AgentLayer, OfficerLayer): one view for each
 * worker of the layer's manager. When the day is set up (OnInitGameManager) and when it starts
 * (OnStageStart) it makes the views the workers lack and drops those of workers that are gone;
 * when the day is released the views go. Each view is made from the layer's prefab, linked both
 * ways with its worker, and given a slightly lower z so that overlapping workers stack in a stable
 * order.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class WorkerViewLayer<TUnit, TModel> : MonoBehaviour, IObserver
    where TUnit : WorkerUnit
    where TModel : WorkerModel
{
    protected readonly List<TUnit> units = new List<TUnit>();

    /// <summary>
    /// Next stacking slot; it wraps at 1000 so that z offsets stay within 0 to -0.999.
    /// </summary>
    private int zCount;

    /// <summary>The prefab a view is made from.</summary>
    protected abstract string PrefabSrc { get; }

    /// <summary>A view's object is named this and its worker's name.</summary>
    protected abstract string NamePrefix { get; }

    /// <summary>The workers of the layer's manager.</summary>
    protected abstract List<TModel> Workers { get; }

    /// <summary>Builds the new view on its worker (the view's Init).</summary>
    protected abstract void InitUnit(TUnit unit, TModel worker);

    /// <summary>The worker's view, as the worker keeps it.</summary>
    protected abstract TUnit GetUnitOf(TModel worker);

    protected abstract void SetUnitOf(TModel worker, TUnit unit);

    protected virtual void OnEnable()
    {
        Notice.instance.Observe(NoticeName.OnInitGameManager, this);
        Notice.instance.Observe(NoticeName.OnStageStart, this);
        Notice.instance.Observe(NoticeName.OnReleaseGameManager, this);
    }

    protected virtual void OnDisable()
    {
        Notice.instance.Remove(NoticeName.OnInitGameManager, this);
        Notice.instance.Remove(NoticeName.OnStageStart, this);
        Notice.instance.Remove(NoticeName.OnReleaseGameManager, this);
    }

    protected TUnit AddUnit(TModel worker)
    {
        GameObject obj = Prefab.LoadPrefab(PrefabSrc);
        obj.SetActive(false);
        obj.name = NamePrefix + worker.name;
        obj.transform.SetParent(transform, false);
        TUnit unit = obj.GetComponent<TUnit>();
        unit.zValue = -zCount * 0.001f;
        zCount = (zCount + 1) % 1000;
        InitUnit(unit, worker);
        obj.SetActive(true);
        SetUnitOf(worker, unit);
        units.Add(unit);
        return unit;
    }

    protected void RemoveUnit(TModel worker)
    {
        TUnit unit = units.Find(x => x.workerModel == worker);
        if (unit == null)
        {
            return;
        }
        units.Remove(unit);
        if (GetUnitOf(worker) == unit)
        {
            SetUnitOf(worker, null);
        }
        Destroy(unit.gameObject);
    }

    protected TUnit GetUnit(long instanceId)
    {
        return units.Find(x => x.workerModel.instanceId == instanceId);
    }

    /// <summary>
    /// Makes the views the workers lack and drops those of workers no longer there.
    /// </summary>
    public void UpdateUnits()
    {
        List<TModel> workers = Workers;
        foreach (TUnit unit in new List<TUnit>(units))
        {
            if (!workers.Contains((TModel)unit.workerModel))
            {
                RemoveUnit((TModel)unit.workerModel);
            }
        }
        foreach (TModel worker in workers)
        {
            if (GetUnit(worker.instanceId) == null)
            {
                AddUnit(worker);
            }
        }
    }

    public void Clear()
    {
        foreach (TUnit unit in new List<TUnit>(units))
        {
            RemoveUnit((TModel)unit.workerModel);
        }
        zCount = 0;
    }

    public virtual void OnNotice(string notice, params object[] param)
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
