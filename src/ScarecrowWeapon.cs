/*
 * Each attack is one hit whose damage comes from entry 0 or entry 1 with even odds. It is always
 * played with animation 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScarecrowWeapon : EquipmentScriptBase
{
 
    public override WeaponDamageInfo OnAttackStart(UnitModel actor, UnitModel target)
    {
        List<DamageInfo> dmglist = new List<DamageInfo>();
        string anim = string.Empty;
        DamageInfo dmg;
        if (UnityEngine.Random.value < 0.5)
        {
            dmg = model.metaInfo.damageInfos[0].Copy();
        }
        else
        {
            dmg = model.metaInfo.damageInfos[1].Copy();  
        }
        dmglist.Add(dmg);
        anim = model.metaInfo.animationNames[0];
        return new WeaponDamageInfo(anim, dmglist.ToArray());
    }
}
