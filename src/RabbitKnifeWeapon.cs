/*
 * Builds each attack of a RabbitModel wielder as five identical hits of one randomly chosen
 * pattern, recoloured to the rabbit's own rwbpType. The pattern index selects both the damage
 * entry and the animation, and any other actor gets null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RabbitKnifeWeapon : EquipmentScriptBase
{
    private const int _MAX_COUNT_ATTACK_PER_ANIM = 5;

    const float knifeSkillProb = 0.3f;

    public override WeaponDamageInfo OnAttackStart(UnitModel actor, UnitModel target)
    {
        RabbitModel rabbit = actor as RabbitModel;
        if (rabbit == null)
            return null;

        List<DamageInfo> dmglist = new List<DamageInfo>();
        string anim = string.Empty;
        int indexDmgInfo = 0;
        // Uses two separate rolls. Entry 1 wins with 30%, and otherwise a fresh roll splits the
        // remaining 70% evenly, so entries 0 and 2 get about 35% each.
        if (UnityEngine.Random.value <= knifeSkillProb)
        {
            indexDmgInfo = 1;
        }
        else if (UnityEngine.Random.value <= 0.5f)
        {
            indexDmgInfo = 0;
        }
        else
        {
            indexDmgInfo = 2;
        }

        DamageInfo dmg = model.metaInfo.damageInfos[indexDmgInfo].Copy();
        dmg.type = rabbit.rwbpType;

        for (int i=0; i<_MAX_COUNT_ATTACK_PER_ANIM; ++i)
        {
            dmglist.Add(dmg);
        }

        anim = model.metaInfo.animationNames[indexDmgInfo];  
        return new WeaponDamageInfo(anim, dmglist.ToArray());
    }
}
