/// <summary>
/// Four arrow directions, RIGHT through DOWN, valued 0 to 3.
/// </summary>
public enum ArrowDirection
{
		RIGHT,
		LEFT,
		UP,
		DOWN
}
