/// <summary>
/// No overrides; behaviour is EquipmentScriptBase's, and PrintLog stays silent with _LOG_STATE
/// false.
/// </summary>
public class SharkArmor : EquipmentScriptBase
{

    readonly bool _LOG_STATE = false;

    public SharkArmor()
    {

    }

    void PrintLog(string s)
    {
        if (_LOG_STATE) UnityEngine.Debug.LogError(s);
    }

}
