/*
 * Plain data holders for missions. Each mission carries a list of condition entries and a list of
 * prerequisite sefira levels. The constructor creates both lists empty, so they are never null
 * after construction. Condition fields start from fixed defaults, such as a 600 second minimum,
 * until loaded data sets them.
 */
using System.Collections.Generic;
using System;

/// <summary>
/// Marked Serializable so Unity can serialize and show these fields.
/// </summary>
[Serializable]
public class MissionConditionTypeInfo
{
    public int index;

    public ConditionCategory condition_Category = ConditionCategory.ACTION_CONDITION;

    public ConditionType condition_Type = ConditionType.CLEAR_DAY;

    public GoalType goal_Type = GoalType.MIN;

    public int minimumSecond = 600;

    public int goal;

    public int stat;

    public float var1 = 27f;

    public float var2 = 30f;
}

public class MissionPrerequisite
{
    public SefiraEnum sefira;
    public int level;
}

public class MissionTypeInfo
{
    public int id;
    public string sefira_Name = "Malkut";
    public int sefira_Level = 1;
    public List<MissionConditionTypeInfo> conditions;
    public List<MissionPrerequisite> requires;
    public SefiraEnum sefira;
    public bool isGlobal;
    public string intro = string.Empty;
    public string clear = string.Empty;
    public string title = string.Empty;
    public string desc = string.Empty;
    public string diag = string.Empty;
    public string shortDesc = string.Empty;

    public MissionTypeInfo()
    {
        conditions = new List<MissionConditionTypeInfo>();
        requires = new List<MissionPrerequisite>();
    }
}
