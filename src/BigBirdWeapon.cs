/*
 * Each hit that leaves its target alive has a 25% chance to apply BigBirdWeaponDebuf.
 */
using UnityEngine;

public class BigBirdWeapon : EquipmentScriptBase
{
    private const float _debuf_prob = 0.25f;

    public override void OnGiveDamageAfter(UnitModel actor, UnitModel target, DamageInfo dmg)
    {
        base.OnGiveDamageAfter(actor, target, dmg);
        if (target.hp > 0f && Random.value < _debuf_prob)
        {
            target.AddUnitBuf(new BigBirdWeaponDebuf());
        }
    }
}
