/*
 * Every attack plays animation 0 and deals two hits, one from damage entry 0 and one from entry 1,
 * with no randomness.
 */
using System.Collections.Generic;

public class ButterflyWeapon : EquipmentScriptBase
{
    public override WeaponDamageInfo OnAttackStart(UnitModel actor, UnitModel target)
    {
        List<DamageInfo> damages = new List<DamageInfo>();
        string animationName = string.Empty;
        damages.Add(model.metaInfo.damageInfos[0].Copy());
        damages.Add(model.metaInfo.damageInfos[1].Copy());
        animationName = model.metaInfo.animationNames[0];
        return new WeaponDamageInfo(animationName, damages.ToArray());
    }
}
