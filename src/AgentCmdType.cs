/// <summary>
/// Agent command kinds; NONE is 0 and is therefore every field's default.
/// </summary>
public enum AgentCmdType
{
		NONE,
		UNKNOWN,
		OBSERVE_CREATURE,
		MANAGE_CREATURE
}
