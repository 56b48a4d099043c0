/*
 * Lets the wielder pay HP for stronger attacks. If at least 10% HP remains when an attack starts,
 * HP drops by 10% of its current value, and GetDamage multiplies both bounds by 1.3 until the
 * attack ends. isSpecial is reset at stage start, stage release and attack end, so the boost
 * doesn't carry over.
 */
using UnityEngine;

public class SingingMachineWeapon : EquipmentScriptBase
{
    private bool isSpecial = false;

    private const float _buf_ratio = 1.3f;
    private const float _hp_condition = 0.1f;
    private const float _hp_cost = 0.1f;

    public override void OnStageStart()
    {
        base.OnStageStart();
        isSpecial = false;
    }

    public override void OnStageRelease()
    {
        base.OnStageRelease();
        isSpecial = false;
    }

    public override WeaponDamageInfo OnAttackStart(UnitModel actor, UnitModel target)
    {
        if(actor.hp / actor.maxHp >= _hp_condition)
        {
            // Example: 50 of 100 HP drops to 45. At 9 HP the ratio 0.09 misses the 0.1 condition,
            // so nothing is paid.
            actor.hp *= (1 - _hp_cost);
            isSpecial = true;
        }
        else
        {
            isSpecial = false;
        }

        return base.OnAttackStart(actor, target);
    }

    public override void OnAttackEnd(UnitModel actor, UnitModel target)
    {
        base.OnAttackEnd(actor, target);
        isSpecial = false;
    }

    public override DamageInfo GetDamage(UnitModel actor)
    {
        DamageInfo dmg = base.GetDamage(actor);
        if(isSpecial)
        {
            dmg.max *= _buf_ratio;
            dmg.min *= _buf_ratio;
        }
        return dmg;
    }
}
