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
}
