/*
 * Inherits every effect from EquipmentScriptBase; PrintLog emits errors only when _LOG_STATE is
 * set, and here it is false.
 */
using CreatureCameraUtil;

public class KnightOfDespairArmor : EquipmentScriptBase
{

    readonly bool _LOG_STATE = false;

    public KnightOfDespairArmor()
    {

    }

    void PrintLog(string s)
    {
        if (_LOG_STATE) UnityEngine.Debug.LogError(s);
    }

}
