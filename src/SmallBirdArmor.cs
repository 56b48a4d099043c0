/// <summary>
/// Inherits everything from EquipmentScriptBase; PrintLog does nothing while _LOG_STATE stays
/// false.
/// </summary>
public class SmallBirdArmor : EquipmentScriptBase
{

    readonly bool _LOG_STATE = false;

    public SmallBirdArmor()
    {

    }

    void PrintLog(string s)
    {
        if (_LOG_STATE) UnityEngine.Debug.LogError(s);
    }

}
