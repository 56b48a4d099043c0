/*
 * Changes each hit by the wielder's temperance level. Below level 3, every hit also costs the
 * wielder 4% of max mental as W damage, at least 1. Levels 1 and 2 add 5 and 3 to both damage
 * bounds.
 */
using UnityEngine;

public class RedShoesWeapon : EquipmentScriptBase
{
    public RedShoesWeapon() {}

     readonly bool _LOG_STATE = false;

    readonly int _CONDITION_TEMPERANCE_LEVEL_1 = 1;
    readonly int _CONDITION_TEMPERANCE_LEVEL_2 = 2;
    readonly int _CONDITION_TEMPERANCE_LEVEL_3 = 3;
    readonly float _AMOUNT_INCREASE_DMG_1 = 5f;
    readonly float _AMOUNT_INCREASE_DMG_2 = 3f;
    readonly float _AMOUNT_RATIO_MENTAL_DMG = 0.04f;

    public override bool OnGiveDamage(UnitModel actor, UnitModel target, ref DamageInfo dmg)
    {
        // Relies on the actor being an AgentModel for the temperance and mental values below.
        AgentModel agent = actor as AgentModel;

        if (agent.temperanceLevel < _CONDITION_TEMPERANCE_LEVEL_3)
        {
            // Example: max mental 20 gives 0.8, which is raised to the minimum of 1, while 100
            // gives 4.
            float dmgMentalTicket = agent.maxMental * _AMOUNT_RATIO_MENTAL_DMG;
            if (dmgMentalTicket < 1)
                dmgMentalTicket = 1f;

            agent.TakeDamage(agent, new DamageInfo(RwbpType.W, dmgMentalTicket));
        }

        float increasing = 0f;
        if (agent.temperanceLevel == _CONDITION_TEMPERANCE_LEVEL_1)
        {
            increasing = _AMOUNT_INCREASE_DMG_1;
        }
        else if (agent.temperanceLevel == _CONDITION_TEMPERANCE_LEVEL_2)
        {
            increasing = _AMOUNT_INCREASE_DMG_2;
        }
        else
        {
            increasing = 0;
        }

        dmg.min += increasing;
        dmg.max += increasing;

        PrintLog("Increased dmg : " + increasing + ", Dmg(min, max) : (" + dmg.min + ", " + dmg.max + ")");

        // Returns true without calling the base hook.
        return true;
    }

    private void PrintLog( object s )
    {
        if (_LOG_STATE)
            Debug.LogError(s);
    }

}
