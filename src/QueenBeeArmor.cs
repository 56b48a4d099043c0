/// <summary>
/// Keeps only EquipmentScriptBase behaviour; PrintLog never writes while _LOG_STATE is false.
/// </summary>
public class QueenBeeArmor : EquipmentScriptBase
{

    readonly bool _LOG_STATE = false;

    public QueenBeeArmor()
    {

    }

    void PrintLog(string s)
    {
        if (_LOG_STATE) UnityEngine.Debug.LogError(s);
    }

}
