/*
 * Plays one random fetus sound per attack, not per hit. OnAttackStart clears the flag, and the
 * first OnGiveDamage of that attack sets it and plays the sound.
 */
using System;
using UnityEngine;

public class NamelessFetusWeapon : EquipmentScriptBase
{
    private const string soundSrc = "Weapons/fetus";
    private const int soundSrcCnt = 3;
    private bool soundInit = false;

    public override WeaponDamageInfo OnAttackStart(UnitModel actor, UnitModel target)
    {
        soundInit = false;
        return base.OnAttackStart(actor, target);
    }

    public override bool OnGiveDamage(UnitModel actor, UnitModel target, ref DamageInfo dmg)
    {
        if(!soundInit)
        {
            soundInit = true;
            // Random.Range with int bounds excludes the upper bound, so the suffix is 1, 2 or 3.
            SoundEffectPlayer.PlayOnce(soundSrc + UnityEngine.Random.Range(1, soundSrcCnt + 1), actor.GetCurrentViewPosition());
        }
        return base.OnGiveDamage(actor, target, ref dmg);
    }

}
