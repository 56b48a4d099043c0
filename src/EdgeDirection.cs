/// <summary>
/// Edge direction: FORWARD (0) or BACKWARD (1).
/// </summary>
public enum EdgeDirection
{
		FORWARD,
		BACKWARD
}
