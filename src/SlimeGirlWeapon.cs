/*
 * A weapon that shoots: each attack sends a projectile along the passage from the wielder to the
 * target's side, and the first unit the wielder fights that it touches takes the hit and stops
 * it.
 */
using UnityEngine;

public class SlimeGirlWeapon : EquipmentScriptBase
{
    private const string _projectileSrc = "Effect/Agent/SlimeGirlWeaponProjectile";

    public override WeaponDamageInfo OnAttackStart(UnitModel actor, UnitModel target)
    {
        string animationName = model.metaInfo.animationNames.Length > 0 ? model.metaInfo.animationNames[0] : string.Empty;
        Shoot(actor, target);
        return new WeaponDamageInfo(animationName, new DamageInfo[0]);
    }

    private void Shoot(UnitModel actor, UnitModel target)
    {
        SlimeGirlWeaponProjectile projectile = Prefab.LoadPrefab(_projectileSrc).GetComponent<SlimeGirlWeaponProjectile>();
        Vector3 from = actor.GetCurrentViewPosition();
        Vector3 to = target.GetCurrentViewPosition();
        projectile.script = this;
        projectile.dir = to.x < from.x ? -1f : 1f;
        projectile._effect.position = from;
        projectile.target = to;
        projectile.isEnabled = true;
    }

    /// <summary>
    /// The projectile touched unit: a unit the wielder fights takes the weapon's hit, and the
    /// projectile stops (true); others let it fly on.
    /// </summary>
    public bool CheckHit(UnitModel unit)
    {
        UnitModel actor = model.owner;
        if (actor == null || unit == null || !actor.IsHostile(unit))
        {
            return false;
        }
        DamageInfo dmg = GetDamage(actor);
        if (dmg != null && OnGiveDamage(actor, unit, ref dmg) && dmg != null)
        {
            unit.TakeDamage(actor, dmg);
            OnGiveDamageAfter(actor, unit, dmg);
        }
        return true;
    }
}
