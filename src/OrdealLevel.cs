/// <summary>
/// Ordeal levels in order, from DAWN (0) to MIDNIGHT (3).
/// </summary>
public enum OrdealLevel
{
		DAWN,
		NOON,
		DUSK,
		MIDNIGHT
}
