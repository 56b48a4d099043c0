/// <summary>
/// Adds no effects beyond EquipmentScriptBase; PrintLog stays quiet because _LOG_STATE is false.
/// </summary>
public class StraitJacketArmor : EquipmentScriptBase
{

    readonly bool _LOG_STATE = false;

    public StraitJacketArmor()
    {

    }

    void PrintLog(string s)
    {
        if (_LOG_STATE) UnityEngine.Debug.LogError(s);
    }

}
