/*
 * One mission of a department, on its static data (metaInfo). isCleared is set when its goal is
 * met; it stays the department's current mission until MissionManager closes it.
 */
public class Mission
{
    public MissionTypeInfo metaInfo;
    public bool isCleared = false;

    public Mission(MissionTypeInfo metaInfo)
    {
        this.metaInfo = metaInfo;
    }

    /// <summary>
    /// A core suppression: one of its conditions is to destroy the department's core.
    /// </summary>
    public bool IsBossMission()
    {
        foreach (MissionConditionTypeInfo condition in metaInfo.conditions)
        {
            if (condition.condition_Type == ConditionType.DESTROY_CORE)
            {
                return true;
            }
        }
        return false;
    }
}
