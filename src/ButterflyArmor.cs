/// <summary>
/// Adds no behaviour to EquipmentScriptBase; PrintLog stays silent because _LOG_STATE is false.
/// </summary>
public class ButterflyArmor : EquipmentScriptBase
{

    readonly bool _LOG_STATE = false;

    public ButterflyArmor()
    {

    }

    void PrintLog(string s)
    {
        if (_LOG_STATE) UnityEngine.Debug.LogError(s);
    }

}
