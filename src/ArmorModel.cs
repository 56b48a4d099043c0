/*
 * An armour: its script gives the wearer's defence (GetDefense).
 */
public class ArmorModel : EquipmentModel
{
    public static ArmorModel MakeArmor(EquipmentTypeInfo info)
    {
        if (info == null)
        {
            return null;
        }
        ArmorModel armor = new ArmorModel();
        armor.Init(info);
        return armor;
    }
}
