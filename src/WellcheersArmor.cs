/// <summary>
/// Defines no effects of its own; PrintLog is gated by _LOG_STATE, which is false.
/// </summary>
public class WellcheersArmor : EquipmentScriptBase
{

    readonly bool _LOG_STATE = false;

    public WellcheersArmor()
    {

    }

    void PrintLog(string s)
    {
        if (_LOG_STATE) UnityEngine.Debug.LogError(s);
    }

}
