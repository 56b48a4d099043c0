/// <summary>
/// Condition groups for work, agent, creature, fail and action checks.
/// </summary>
public enum ConditionCategory
{
		WORK_CONDITION,
		AGENT_CONDITION,
		CREATURE_CONDITION,
		FAIL_CONDITION,
		ACTION_CONDITION
}
