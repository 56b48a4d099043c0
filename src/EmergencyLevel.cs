/// <summary>
/// Emergency levels in ascending order, from NORMAL (0) up to CHAOS (4).
/// </summary>
public enum EmergencyLevel
{
		NORMAL,
		LEVEL1,
		LEVEL2,
		LEVEL3,
		CHAOS
}
