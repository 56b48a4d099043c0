/// <summary>
/// Elevator kinds: NONE (0), SHORT (1) or LONG (2).
/// </summary>
public enum ElevatorType
{
		NONE,
		SHORT,
		LONG
}
