/*
 * Each hit by an agent with prudence level 4 or lower has a 10% chance to add a 30-second buff
 * that raises max mental by 40% of the current max. Only one copy of that buff is kept on the
 * unit.
 */
using System.Reflection;
using UnityEngine;

public class CosmosWeapon : EquipmentScriptBase
{
    private readonly bool _LOG_STATE;
    private readonly int _CONDITION_PRUDENCE_LEVEL = 4;
    private readonly float _PROB_INCREASE_MAX_MENTAL = 0.1f;
    private readonly float _AMOUNT_RATIO_INCREASE_MAX_MENTAL = 0.4f;
    private readonly float _DURATION_BUF = 30f;

    public override void OnEquip(UnitModel actor)
    {
        PrintLog(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
    }

    public override bool OnGiveDamage(UnitModel actor, UnitModel target, ref DamageInfo dmg)
    {
        AgentModel agent = actor as AgentModel;
        if (agent.prudenceLevel <= _CONDITION_PRUDENCE_LEVEL)
        {
            float roll = Random.Range(0f, 1f);
            if (roll < _PROB_INCREASE_MAX_MENTAL)
            {
                UnitStatBuf buf = new UnitStatBuf(_DURATION_BUF, UnitBufType.COSMOS_WEAPON);
                buf.duplicateType = BufDuplicateType.ONLY_ONE;
                // The increase is truncated to an int: a max mental of 80 gives +32.
                buf.maxMental = (int)(agent.maxMental * _AMOUNT_RATIO_INCREASE_MAX_MENTAL);
                actor.AddUnitBuf(buf);
                PrintLog("Increase max mental : " + agent.maxMental);
            }
        }
        // Always lets the hit through.
        return true;
    }

    private void PrintLog(object s)
    {
        // Logging happens only when _LOG_STATE is true. The field has no initializer or assignment
        // here, so it stays false.
        if (_LOG_STATE)
        {
            Debug.LogError(s);
        }
    }
}
