/// <summary>
/// Keeps all EquipmentScriptBase behaviour, and PrintLog writes nothing while _LOG_STATE is false.
/// </summary>
public class CosmosArmor : EquipmentScriptBase
{

    readonly bool _LOG_STATE = false;

    public CosmosArmor()
    {

    }

    void PrintLog(string s)
    {
        if (_LOG_STATE) UnityEngine.Debug.LogError(s);
    }

}
