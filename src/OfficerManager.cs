/*
 * The officers of the day: at the start each department in use gets two officers per open level,
 * standing at random in it; at the end they all leave.
 */
using System.Collections.Generic;
using UnityEngine;

public class OfficerManager
{
    private static OfficerManager _instance;

    public static OfficerManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new OfficerManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Officer ids start here, away from the agents' ids.
    /// </summary>
    private const long firstInstanceId = 100000;
    private const int officersPerOpenLevel = 2;
    /// <summary>
    /// The gear data of the officers' gun (OfficerWeapon).
    /// </summary>
    private const int officerWeaponId = 200035;

    private List<OfficerModel> officerList = new List<OfficerModel>();
    private long nextInstanceId = firstInstanceId;

    public List<OfficerModel> GetOfficerList()
    {
        return officerList;
    }

    /// <summary>
    /// A new officer of the department sefira (name or index string), standing at one of its
    /// nodes.
    /// </summary>
    public OfficerModel CreateOfficerModel(string sefira)
    {
        OfficerModel officer = new OfficerModel(nextInstanceId++, sefira);
        officer.name = "Officer " + (officer.instanceId - firstInstanceId + 1);
        Sefira department = officer.GetCurrentSefira();
        if (department != null)
        {
            department.officerList.Add(officer);
            MapNode node = department.GetRandomWayPoint() ?? MapGraph.instance.GetSepiraNodeByRandom(department.indexString);
            if (node != null)
            {
                officer.GetMovableNode().SetCurrentNode(node);
            }
        }
        officer.SetWeapon(WeaponModel.MakeWeapon(EquipmentTypeList.instance.GetData(officerWeaponId)));
        officer.GetMovableNode().SetActive(true);
        officerList.Add(officer);
        return officer;
    }

    public void OnStageStart()
    {
        Clear();
        foreach (Sefira sefira in SefiraManager.instance.GetActivatedSefiras())
        {
            for (int i = 0; i < sefira.openLevel * officersPerOpenLevel; i++)
            {
                CreateOfficerModel(sefira.indexString);
            }
        }
    }

    public void OnStageRelease()
    {
        foreach (OfficerModel officer in officerList)
        {
            officer.OnStageRelease();
        }
        Clear();
    }

    private void Clear()
    {
        foreach (OfficerModel officer in officerList)
        {
            officer.GetMovableNode().SetActive(false);
        }
        officerList.Clear();
        foreach (Sefira sefira in SefiraManager.instance.sefiraList)
        {
            sefira.officerList.Clear();
        }
        nextInstanceId = firstInstanceId;
    }
}
