/*
 * A weapon. Each attack asks the script for its hits (OnAttackStart), lands them one by one on the
 * target and, by the data's splash, on the units around it (OnGiveDamage before each hit may change
 * or stop it, OnGiveDamageAfter after it), then ends (OnAttackEnd). remainDelay is the weapon's
 * own wait before it may strike again, for wielders that time their attacks by it.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponModel : EquipmentModel
{
    public float remainDelay;

    public static WeaponModel MakeWeapon(EquipmentTypeInfo info)
    {
        if (info == null)
        {
            return null;
        }
        WeaponModel weapon = new WeaponModel();
        weapon.Init(info);
        return weapon;
    }

    public override void OnFixedUpdate()
    {
        if (remainDelay > 0f)
        {
            remainDelay -= Time.deltaTime;
        }
        base.OnFixedUpdate();
    }

    /// <summary>
    /// One attack of actor on target. bonusDamage is the wielder's extra damage in percent.
    /// </summary>
    public void Attack(UnitModel actor, UnitModel target, int bonusDamage)
    {
        WeaponDamageInfo attack = script.OnAttackStart(actor, target);
        if (attack != null)
        {
            foreach (DamageInfo dmg in attack.dmgs)
            {
                foreach (UnitModel unit in GetTargets(actor, target))
                {
                    DamageInfo hit = dmg.Copy();
                    hit.min *= 1f + bonusDamage / 100f;
                    hit.max *= 1f + bonusDamage / 100f;
                    if (!script.OnGiveDamage(actor, unit, ref hit) || hit == null)
                    {
                        continue;
                    }
                    unit.TakeDamage(actor, hit);
                    script.OnGiveDamageAfter(actor, unit, hit);
                }
            }
        }
        script.OnAttackEnd(actor, target);
    }

    /// <summary>
    /// The units a hit on target reaches: the target, and by the splash the units in the passage
    /// that stand within the splash range of the target (SPLASH) or in front of actor within the
    /// weapon's range (PENETRATION). With iff set only units actor fights are struck.
    /// </summary>
    private List<UnitModel> GetTargets(UnitModel actor, UnitModel target)
    {
        List<UnitModel> list = new List<UnitModel>();
        list.Add(target);
        SplashInfo splash = metaInfo.splashInfo;
        MovableObjectNode node = actor.GetMovableNode();
        if (splash == null || splash.type == SplashType.NONE || node == null || node.GetPassage() == null)
        {
            return list;
        }
        float actorX = actor.GetCurrentViewPosition().x;
        float targetX = target.GetCurrentViewPosition().x;
        float side = targetX < actorX ? -1f : 1f;
        foreach (MovableObjectNode other in node.GetPassage().GetEnteredTargets(node))
        {
            UnitModel unit = other.GetUnit();
            if (unit == null || unit == target || unit == actor || !unit.IsAttackTargetable())
            {
                continue;
            }
            if (splash.iff && !actor.IsHostile(unit))
            {
                continue;
            }
            float scale = node.currentScale > 0f ? node.currentScale : 1f;
            float x = unit.GetCurrentViewPosition().x;
            bool inside;
            if (splash.type == SplashType.SPLASH)
            {
                inside = Mathf.Abs(x - targetX) / scale <= splash.range;
            }
            else
            {
                float forward = (x - actorX) * side / scale;
                inside = forward >= 0f && forward <= metaInfo.range + actor.radius + unit.radius;
            }
            if (inside)
            {
                list.Add(unit);
            }
        }
        return list;
    }
}
