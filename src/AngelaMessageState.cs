/// <summary>
/// States keyed to Angela messages, valued from GREETING (0) onward; inserting a member shifts the
/// integer value of every later one.
/// </summary>
public enum AngelaMessageState
{
		GREETING,
		ENERGY_HALF,
		ENERGY_FULL,
		MANAGE_START,
		MANAGE_END,
		WORK_SUCCESS,
		GAMEOVER_RESTARTED,
		OBSERVE_START,
		OBSERVE_SUCCSS,
		OBSERVE_FAIL,
		GAMEOVER,
		CREATURE_STATE_BAD,
		CREATURE_ESCAPE,
		AGENT_PANIC,
		AGENT_BAD,
		AGENT_DEAD_HEALTH,
		AGENT_DEAD_MENTAL,
		AGENT_DEAD_NORMAL,
		MATCHGIRL,
		OVERENERGY,
		REDSHOES,
		D,
		S,
		C,
		I
}
