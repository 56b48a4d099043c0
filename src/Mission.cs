/*
 * One mission of a department, on its static data (metaInfo), with a count for each of its
 * conditions. isCleared is set when its goals are met; it stays the department's current mission
 * until MissionManager closes it.
 */
using System.Collections.Generic;

public class Mission
{
    public MissionTypeInfo metaInfo;
    public bool isCleared = false;
    public List<Condition> conditions = new List<Condition>();

    public Mission(MissionTypeInfo metaInfo)
    {
        this.metaInfo = metaInfo;
        foreach (MissionConditionTypeInfo info in metaInfo.conditions)
        {
            Condition condition = new Condition();
            condition.metaInfo = info;
            conditions.Add(condition);
        }
    }

    /// <summary>
    /// Whether each condition's count meets its goal: at least it (MIN), at most it (MAX) or just it.
    /// </summary>
    public bool IsGoalMet()
    {
        foreach (Condition condition in conditions)
        {
            bool met = condition.goal_Type == GoalType.MIN ? condition.current >= condition.goal
                : condition.goal_Type == GoalType.MAX ? condition.current <= condition.goal
                : condition.current == condition.goal;
            if (!met)
            {
                return false;
            }
        }
        return true;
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
