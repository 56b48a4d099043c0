/// <summary>
/// Adds nothing to EquipmentScriptBase; PrintLog logs only if _LOG_STATE were true, and here it is
/// false.
/// </summary>
public class Mhz_1_76ArmorArmor : EquipmentScriptBase
{

    readonly bool _LOG_STATE = false;

    public Mhz_1_76ArmorArmor()
    {

    }

    void PrintLog(string s)
    {
        if (_LOG_STATE) UnityEngine.Debug.LogError(s);
    }

}
