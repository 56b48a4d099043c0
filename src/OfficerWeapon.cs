/*
 * Each hit lands only by chance, and a landing hit's damage is replaced with a fixed R amount. The
 * officer_stat research upgrade raises the chance from 40% to 60% and the amount from 1 to 2.
 */
using System;
using UnityEngine;

public class OfficerWeapon : EquipmentScriptBase
{

    public override bool OnGiveDamage(UnitModel actor, UnitModel target, ref DamageInfo dmg)
    {
        float prob = 0.4f;
        int dmgscale = 1;
        if (ResearchDataModel.instance.IsUpgradedAbility("officer_stat"))
        {
            prob = 0.6f;
            dmgscale = 2;
        }

        if (UnityEngine.Random.value < prob)
        {
            dmg = new DamageInfo(RwbpType.R, dmgscale);
            SoundEffectPlayer.PlayOnce("Weapons/officerGun", actor.GetCurrentViewPosition());
            return base.OnGiveDamage(actor, target, ref dmg);
        }
        else
            return false;
    }
}
