/// <summary>
/// All behaviour comes from EquipmentScriptBase; PrintLog only writes when _LOG_STATE is true, and
/// here it is false.
/// </summary>
public class ViscusSnakeArmor : EquipmentScriptBase
{

    readonly bool _LOG_STATE = false;

    public ViscusSnakeArmor()
    {

    }

    void PrintLog(string s)
    {
        if (_LOG_STATE) UnityEngine.Debug.LogError(s);
    }

}
