/// <summary>
/// Officer AI states, START (0) through DEAD (14).
/// </summary>
public enum OfficerAIState
{
		START,
		IDLE,
		MEMO_MOVE,
		MEMO_STAY,
		DOCUMENT,
		WORKING,
		PANIC,
		RETURN,
		OPEN_DOOR,
		RUN_AWAY,
		SPECIALACTION,
		WANDER,
		ATTACK,
		CANNOT_CONTROLL,
		DEAD
}
