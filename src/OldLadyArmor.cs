/// <summary>
/// Relies entirely on EquipmentScriptBase; PrintLog is silenced by _LOG_STATE being false.
/// </summary>
public class OldLadyArmor : EquipmentScriptBase
{

    readonly bool _LOG_STATE = false;

    public OldLadyArmor()
    {

    }

    void PrintLog(string s)
    {
        if (_LOG_STATE) UnityEngine.Debug.LogError(s);
    }

}
