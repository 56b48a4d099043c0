/*
 * The gear a unit carries: a weapon, an armour, its E.G.O. gifts and a creature carried as a tool
 * (kitCreature). Any of them may be missing.
 */
public class UnitEquipSpace
{
    public WeaponModel weapon;
    public ArmorModel armor;
    public UnitEGOgiftSpace gifts;
    public CreatureModel kitCreature;

    /// <summary>
    /// Whether the weapon, the armour or one of the gifts is the equipment of type id.
    /// </summary>
    public bool HasEquipment(int id)
    {
        if (weapon != null && weapon.metaInfo.id == id)
        {
            return true;
        }
        if (armor != null && armor.metaInfo.id == id)
        {
            return true;
        }
        return gifts != null && gifts.HasEquipment(id);
    }

    /// <summary>
    /// The gear worn, in the order its hooks are called: weapon, armour, then the gifts.
    /// </summary>
    public System.Collections.Generic.List<EquipmentModel> GetAll()
    {
        System.Collections.Generic.List<EquipmentModel> list = new System.Collections.Generic.List<EquipmentModel>();
        if (weapon != null)
        {
            list.Add(weapon);
        }
        if (armor != null)
        {
            list.Add(armor);
        }
        if (gifts != null)
        {
            list.AddRange(gifts.gifts);
        }
        return list;
    }
}
