/// <summary>
/// Agent AI states; IDLE is 0, so it is the default value.
/// </summary>
public enum AgentAIState
{
		IDLE,
		MANAGE,
		OBSERVE,
		CANNOT_CONTROLL,
		SUPPRESS_CREATURE,
		SUPPRESS_WORKER,
		SUPPRESS_OBJECT,
		OPEN_ISOLATE,
		RETURN_CREATURE,
		PANIC_VIOLENCE,
		RUN_AWAY
}
