/*
 * The facility's stock of E.G.O. gear. CreateEquipment makes a piece from its static data
 * (weapon, armour or gift by the data's type), keeps it in the stock and sends MakeEquipment.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventoryModel
{
    private static InventoryModel _instance;

    public static InventoryModel Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new InventoryModel();
            }
            return _instance;
        }
    }

    private List<EquipmentModel> equipList = new List<EquipmentModel>();

    /// <summary>
    /// Makes a piece of gear of the given static data id; null when no such data is loaded.
    /// </summary>
    public EquipmentModel CreateEquipment(int id)
    {
        EquipmentTypeInfo info = EquipmentTypeList.instance.GetData(id);
        if (info == null)
        {
            Debug.LogError("[Inventory] no equipment data " + id);
            return null;
        }
        EquipmentModel equipment;
        switch (info.type)
        {
            case EquipmentTypeInfo.EquipmentType.WEAPON:
                equipment = WeaponModel.MakeWeapon(info);
                break;
            case EquipmentTypeInfo.EquipmentType.ARMOR:
                equipment = ArmorModel.MakeArmor(info);
                break;
            default:
                equipment = EGOgiftModel.MakeGift(info);
                break;
        }
        equipList.Add(equipment);
        Notice.instance.Send(NoticeName.MakeEquipment, equipment);
        return equipment;
    }

    /// <summary>
    /// Empties the stock, for a new game (GlobalGameManager.ReleaseGame).
    /// </summary>
    public void Clear()
    {
        equipList.Clear();
    }

    /// <summary>
    /// Every piece of gear in the stock, worn or not.
    /// </summary>
    public List<EquipmentModel> GetAllEquipmentList()
    {
        return new List<EquipmentModel>(equipList);
    }
}
