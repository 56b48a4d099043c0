/*
 * Holds the views of the officers (OfficerUnit), one for each officer of OfficerManager, made from
 * the prefab Unit/OfficerUnit (WorkerViewLayer does the work). The last layer woken is
 * currentLayer.
 */
using System.Collections.Generic;

public class OfficerLayer : WorkerViewLayer<OfficerUnit, OfficerModel>
{
    public const string prefabSrc = "Unit/OfficerUnit";

    public static OfficerLayer currentLayer;

    protected override string PrefabSrc
    {
        get { return prefabSrc; }
    }

    protected override string NamePrefix
    {
        get { return "Officer "; }
    }

    protected override List<OfficerModel> Workers
    {
        get { return OfficerManager.instance.GetOfficerList(); }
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

    protected override void InitUnit(OfficerUnit unit, OfficerModel officer)
    {
        unit.Init(officer);
    }

    protected override OfficerUnit GetUnitOf(OfficerModel officer)
    {
        return officer.GetUnit();
    }

    protected override void SetUnitOf(OfficerModel officer, OfficerUnit unit)
    {
        officer.SetUnit(unit);
    }

    public OfficerUnit GetOfficer(long instanceId)
    {
        return GetUnit(instanceId);
    }

    public List<OfficerUnit> GetOfficerList()
    {
        return units;
    }
}
