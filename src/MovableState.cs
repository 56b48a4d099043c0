/// <summary>
/// Movable states: MOVE (0), STOP (1) or WAIT (2).
/// </summary>
public enum MovableState
{
		MOVE,
		STOP,
		WAIT
}
