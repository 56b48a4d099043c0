/// <summary>
/// Agent stat categories valued 0 to 4, ending with DUMMY.
/// </summary>
public enum AgentStatType
{
		HEALTH,
		MENTAL,
		MOVE,
		WORK,
		DUMMY
}
