/*
 * Process-wide registry of equipment types by integer ID, created on first access of instance.
 * Init fills it wholesale and sets loaded. Before Init, lookups see an empty table, so GetData
 * returns null and GetAllData an empty list.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipmentTypeList
{
    private static EquipmentTypeList _instance;
    private Dictionary<int, EquipmentTypeInfo> _dic = new Dictionary<int, EquipmentTypeInfo>();
    private bool _loaded = false;

    private EquipmentTypeList()
    {

    }

    public static EquipmentTypeList instance
    {
        get {
            if (_instance == null)
            {
                _instance = new EquipmentTypeList();
            }

            return _instance;
        }
    }

    public bool loaded
    {
        get
        {
            return _loaded;
        }
    }

    public void Init(Dictionary<int, EquipmentTypeInfo> info)
    {
        _dic = info;
        _loaded = true;
    }

    public EquipmentTypeInfo GetData(int id)
    {
        EquipmentTypeInfo returnValue = null;
        // A missing ID leaves returnValue null, so callers must check for null.
        _dic.TryGetValue(id, out returnValue);
        return returnValue;
    }

    public List<EquipmentTypeInfo> GetAllData()
    {
        List<EquipmentTypeInfo> returnValue = new List<EquipmentTypeInfo>();
        foreach (var item in _dic)
        {
            returnValue.Add(item.Value);
        }

        return returnValue;
    }
}
