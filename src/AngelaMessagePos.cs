/// <summary>
/// Vertical placement for an Angela message: UP (0) or DOWN (1).
/// </summary>
public enum AngelaMessagePos
{
		UP,
		DOWN
}
