/// <summary>
/// Creature states, WAIT (0) through OBSERVE (8).
/// </summary>
public enum CreatureState
{
		WAIT,
		WAIT_COOLDOWN,
		ESCAPE,
		WORKING,
		WORKING_SCENE,
		WORKING_AUTO,
		SUPPRESSED,
		SUPPRESSED_RETURN,
		OBSERVE,
		// A creature idle in its room.
		IDLE = WAIT
}
