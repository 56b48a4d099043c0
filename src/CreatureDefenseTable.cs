/*
 * Holds defense values keyed by string ID. Init fills the table once, and after that it is only
 * read. Unknown IDs fall back to DefenseInfo.zero, and the parameterless lookup asks for ID "1".
 */
using System.Collections.Generic;
using UnityEngine;

public class CreatureDefenseTable
{
    //Key : DefenseID , Value : DefenseInfo
    private Dictionary<string, DefenseInfo> _defenseTable;

    public CreatureDefenseTable()
    {
    }
    
    public void Init(Dictionary<string, DefenseInfo> dic)
    {
        // This stores the caller's dictionary itself, so later changes to it show up here. Any
        // lookup before Init meets a null table and throws.
        _defenseTable = dic;
    }

    public DefenseInfo GetDefenseInfo()
    {
        return GetDefenseInfo("1"); // 1 : Default ID for Creature
    }

    public DefenseInfo GetDefenseInfo(string id)
    {
        DefenseInfo info;
        if (_defenseTable.TryGetValue(id, out info))
        {
            return info;
        }

        return DefenseInfo.zero;
    }

    public List<DefenseInfo> GetDefenseInfoList()
    {
        List<DefenseInfo> defenseInfoList = new List<DefenseInfo>();
        foreach (DefenseInfo defenseInfo in _defenseTable.Values)
        {
            defenseInfoList.Add(defenseInfo);
        }

        return defenseInfoList;
    }
}
