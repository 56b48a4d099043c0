/*
 * Picks one of two single-hit attack patterns at random on each swing. Each pattern pairs damage
 * entry N with animation N from the weapon's metadata.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArmorCreatureWeapon : EquipmentScriptBase
{
    private const float pattern2Prob = 0.5f;

    public override WeaponDamageInfo OnAttackStart(UnitModel actor, UnitModel target)
    {
        List<DamageInfo> damages = new List<DamageInfo>();
        string animationName = string.Empty;
        // Random.value above 0.5 takes pattern 0 and anything else takes pattern 1, so the split
        // is about even; the metadata needs at least two entries of each kind.
        if (Random.value > pattern2Prob)
        {
            damages.Add(model.metaInfo.damageInfos[0].Copy());
            animationName = model.metaInfo.animationNames[0];
        }
        else
        {
            damages.Add(model.metaInfo.damageInfos[1].Copy());
            animationName = model.metaInfo.animationNames[1];
        }
        return new WeaponDamageInfo(animationName, damages.ToArray());
    }
}
