/*
 * Every attack plays animation 0 and deals three hits, each drawn independently from damage entry
 * 0 or entry 1.
 */
using System.Collections.Generic;
using UnityEngine;

internal class BakuWeapon : EquipmentScriptBase
{
    private int _COUNT_ATTACK_PER_ANIM = 3;

    public override WeaponDamageInfo OnAttackStart(UnitModel actor, UnitModel target)
    {
        List<DamageInfo> damages = new List<DamageInfo>();
        for (int i = 0; i < _COUNT_ATTACK_PER_ANIM; i++)
        {
            float roll = Random.value;
            DamageInfo damage = model.metaInfo.damageInfos[0].Copy();
            // A roll below 0.5 replaces the default entry 0 with entry 1, so one swing can mix
            // entries, for example 0, 1, 1.
            if (roll < 0.5f)
            {
                damage = model.metaInfo.damageInfos[1].Copy();
            }
            damages.Add(damage);
        }
        return new WeaponDamageInfo(model.metaInfo.animationNames[0], damages.ToArray());
    }

    /// <summary>
    /// Returns true for every hit without consulting the base hook.
    /// </summary>
    public override bool OnGiveDamage(UnitModel actor, UnitModel target, ref DamageInfo dmg)
    {
        return true;
    }
}
