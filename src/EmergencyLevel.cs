/// <summary>
/// Emergency levels in ascending order, from NORMAL (0) up to CHAOS (4).
/// </summary>
public enum EmergencyLevel
{
		NORMAL,
		LEVEL1,
		LEVEL2,
		LEVEL3,
		CHAOS,
		// The names some scripts give the same levels.
		LEVEL0 = NORMAL,
		TWO = LEVEL2,
		LEVEL_3 = LEVEL3
}
