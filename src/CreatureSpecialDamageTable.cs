/*
 * Holds special weapon definitions by id and answers lookups for damage or for the whole
 * definition. An unknown id gives zero damage or a null definition. The starting table is empty,
 * so Init must supply the data first.
 */
using System.Collections.Generic;

public class CreatureSpecialDamageTable{
    Dictionary<string, EquipmentTypeInfo> _specialWeaponInfos = new Dictionary<string, EquipmentTypeInfo>();
    public CreatureSpecialDamageTable()
    {
    }

    public void Init(Dictionary<string, EquipmentTypeInfo> infos)
    {
        // Stores the caller's dictionary itself, replacing the previous one. No copy is made, so
        // later changes the caller makes to that dictionary show up here.
        this._specialWeaponInfos = infos;
    }

    public DamageInfo GetSpecialDamage(string id){
        EquipmentTypeInfo weapon;
        if (_specialWeaponInfos.TryGetValue(id, out weapon))
        {
            return weapon.damageInfo;

        }
        return DamageInfo.zero;
    }

    public EquipmentTypeInfo GetSpecialWeapon(string id)
    {
        EquipmentTypeInfo info;
        if (_specialWeaponInfos.TryGetValue(id, out info))
        {
            return info;
        }
        return null;
    }

    /// <summary>
    /// The list follows the dictionary's enumeration order, not any ordering by id.
    /// </summary>
    public List<DamageInfo> GetList(){
		List<DamageInfo> list = new List<DamageInfo> ();
        foreach (var info in _specialWeaponInfos.Values)
        {
            list.Add(info.damageInfo);
        }
		return list;
	}
}
