/*
 * Gives an agent wearer a small chance to regain sanity when hit. Each hit that leaves positive
 * damage after owner.defense has a 5% chance, and if the damage type is R or B it restores 10
 * mental. The method only reads dmg and always returns true.
 */
using System;

public class OneBadManyGoodArmor : EquipmentScriptBase
{
    readonly bool _LOG_STATE = true;

    readonly int _CONDITION_PRUDENCE_LEVEL = 4;
    readonly float _PROB_RECOVER_MENTAL = 0.05f;
    readonly float _AMOUNT_RECOVER_MENTAL = 10;

    public OneBadManyGoodArmor()
    {

    }

    public override bool OnTakeDamage(UnitModel actor, ref DamageInfo dmg)
    {
        AgentModel owner = model.owner as AgentModel;
        if (owner == null)
        {
            return true;
        }

        // Only owner.defense is applied here, with no level or buf multipliers, so any positive
        // post-defense amount qualifies.
        float damage = dmg.GetDamageWithDefenseInfo(owner.defense);
        if (damage > 0)
        {
            PrintLog("Take HP damage");

            float rand = UnityEngine.Random.Range(0f, 1f);
            if (rand < _PROB_RECOVER_MENTAL)
            {
                if (dmg.type == RwbpType.R || dmg.type == RwbpType.B)
                {
                    owner.RecoverMental(_AMOUNT_RECOVER_MENTAL);
                    PrintLog("Recover mental by armor");
                }
            }
        }

        return true;
    }


    /// <summary>
    /// Its body is empty, so the log calls above print nothing even though _LOG_STATE is true.
    /// </summary>
    void PrintLog(string s)
    {
    }
}
