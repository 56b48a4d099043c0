/// <summary>
/// How an agent's name is sourced: DEFAULT, CREDIT or CUSTOM.
/// </summary>
public enum AgentNameType
{
		DEFAULT,
		CREDIT,
		CUSTOM
}
