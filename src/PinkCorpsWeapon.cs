/*
 * Raises both damage bounds by 15% when the wielder also carries equipment 300064 and 400064, so a
 * 10–20 range becomes 11.5–23. With a null actor, base damage is returned unchanged.
 */
using UnityEngine;

public class PinkCorpsWeapon : EquipmentScriptBase
{

    public override DamageInfo GetDamage(UnitModel actor)
    {
        if (actor != null)
        {
            DamageInfo dmg = base.GetDamage(actor);
            if (actor.HasEquipment(300064) && actor.HasEquipment(400064))
            {
                dmg.min *= 1.15f;
                dmg.max *= 1.15f;
            }
            return dmg;
        }
        else return base.GetDamage(actor);
    }
}
