/*
 * Speeds up an agent with fortitude level 4 or more while their weapon is prepared.
 * OnPrepareWeapon adds a SPIDERMOM_WEAPON buf of +5 movementSpeed with duration 30000, and
 * OnCancelWeapon removes it. PrintLog writes nothing because _LOG_STATE is false.
 */
using System.Reflection;

using UnityEngine;

public class SpiderMomArmor : EquipmentScriptBase
{
    readonly bool _LOG_STATE = false;

    readonly int _CONDITION_FORTITUDE_LEVEL = 4;
    readonly float _AMOUNT_MOVEMENT_SPEED = 5f;
    readonly float _DURATION_BUF = 30000f;

    public SpiderMomArmor()
    {

    }

    /// <summary>
    /// Does not call base.OnEquip; the only step here is the log call.
    /// </summary>
    public override void OnEquip(UnitModel actor)
    {
        PrintLog(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
    }

    public override void OnPrepareWeapon(UnitModel actor)
    {
        if ((actor as AgentModel).fortitudeLevel >= _CONDITION_FORTITUDE_LEVEL)
        {
            UnitStatBuf buf = new UnitStatBuf(_DURATION_BUF,UnitBufType.SPIDERMOM_WEAPON);
            buf.duplicateType = BufDuplicateType.ONLY_ONE;

            buf.movementSpeed = _AMOUNT_MOVEMENT_SPEED;
            actor.AddUnitBuf(buf);
            PrintLog("Quicken movement");
        }

    }

    public override void OnCancelWeapon(UnitModel actor)
    {
        actor.RemoveUnitBuf(actor.GetUnitBufByType(UnitBufType.SPIDERMOM_WEAPON));
        PrintLog(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
    }

    void PrintLog(string s)
    {
        if (_LOG_STATE) UnityEngine.Debug.LogError(s);
    }
}
