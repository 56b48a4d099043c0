/// <summary>
/// Vertical move direction: IDLE (0), UP (1) or DOWN (2).
/// </summary>
public enum MoveDirection
{
		IDLE,
		UP,
		DOWN
}
