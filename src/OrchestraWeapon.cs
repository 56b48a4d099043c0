/*
 * Chooses each attack's animation and hit list at random. About 60% of attacks use animation 0
 * with five copies of damage entry 0. The rest use animation 1 with damage entries 1 to 3, one hit
 * each.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OrchestraWeapon : EquipmentScriptBase
{
    
    public override WeaponDamageInfo OnAttackStart(UnitModel actor, UnitModel target)
    {

        int[] attackCounts = new int[]{5, 3};
        float prob = UnityEngine.Random.value;
        List<DamageInfo> dmglist = new List<DamageInfo>();
        string anim = string.Empty;
        if(prob < 0.6f)
        {
            for(int i=0;i<attackCounts[0];i++)
                dmglist.Add(model.metaInfo.damageInfos[0].Copy());
            anim = model.metaInfo.animationNames[0];
        }
        else
        {
            for (int i = 0; i < attackCounts[1]; i++)
                dmglist.Add(model.metaInfo.damageInfos[i + 1].Copy());
            anim = model.metaInfo.animationNames[1];
        }
        return new WeaponDamageInfo(anim, dmglist.ToArray());
    }
}
