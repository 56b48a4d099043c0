/*
 * Holds the views of the officers (OfficerUnit), one for each officer of OfficerManager. When the
 * day is set up (OnInitGameManager) and when it starts (OnStageStart) it makes the views the
 * officers lack and drops those of officers that are gone; when the day is released the views go.
 * Each view is made from the prefab Unit/OfficerUnit, linked both ways with its officer, and given
 * a slightly lower z so that overlapping officers stack in a stable order. The last layer woken is
 * currentLayer.
 */
using System.Collections.Generic;
using UnityEngine;

public class OfficerLayer : MonoBehaviour, IObserver
{
    public const string prefabSrc = "Unit/OfficerUnit";

    public static OfficerLayer currentLayer;

    private List<OfficerUnit> officerList = new List<OfficerUnit>();

    /// <summary>
    /// Next stacking slot; it wraps at 1000 so that z offsets stay within 0 to -0.999.
    /// </summary>
    private int zCount;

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

    public OfficerUnit AddOfficer(OfficerModel officer)
    {
        GameObject obj = Prefab.LoadPrefab(prefabSrc) ?? new GameObject();
        obj.SetActive(false);
        obj.name = "Officer " + officer.name;
        obj.transform.SetParent(transform, false);
        OfficerUnit unit = obj.GetComponent<OfficerUnit>() ?? obj.AddComponent<OfficerUnit>();
        unit.zValue = -zCount * 0.001f;
        zCount = (zCount + 1) % 1000;
        unit.Init(officer);
        obj.SetActive(true);
        officer.SetUnit(unit);
        officerList.Add(unit);
        return unit;
    }

    public void RemoveOfficer(OfficerModel officer)
    {
        OfficerUnit unit = officerList.Find(x => x.model == officer);
        if (unit == null)
        {
            return;
        }
        officerList.Remove(unit);
        if (officer.GetUnit() == unit)
        {
            officer.SetUnit(null);
        }
        Destroy(unit.gameObject);
    }

    public OfficerUnit GetOfficer(long instanceId)
    {
        return officerList.Find(x => x.model.instanceId == instanceId);
    }

    public List<OfficerUnit> GetOfficerList()
    {
        return officerList;
    }

    /// <summary>
    /// Makes the views the officers of OfficerManager lack and drops those of officers no longer
    /// there.
    /// </summary>
    public void UpdateUnits()
    {
        List<OfficerModel> officers = OfficerManager.instance.GetOfficerList();
        foreach (OfficerUnit unit in new List<OfficerUnit>(officerList))
        {
            if (!officers.Contains(unit.model))
            {
                RemoveOfficer(unit.model);
            }
        }
        foreach (OfficerModel officer in officers)
        {
            if (GetOfficer(officer.instanceId) == null)
            {
                AddOfficer(officer);
            }
        }
    }

    public void Clear()
    {
        foreach (OfficerUnit unit in new List<OfficerUnit>(officerList))
        {
            RemoveOfficer(unit.model);
        }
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
