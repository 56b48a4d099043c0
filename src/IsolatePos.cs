/// <summary>
/// Isolate positions: DOWN (0), UP (1) or ATTACH (2).
/// </summary>
public enum IsolatePos
{
		DOWN,
		UP,
		ATTACH
}
