/// <summary>
/// Passage kinds; NONE (5) is not the zero default. The kinds from LIFT to RIST (lifts, elevators,
/// hubs, staff rooms, rest areas) are named by the game's scripts but come in no map data, so a
/// test for one of them is always false.
/// </summary>
public enum PassageType
{
		SEFIRA,
		DEPARTMENT,
		VERTICAL,
		HORIZONTAL,
		ISOLATEROOM,
		NONE,
		LIFT,
		ELEVATOR,
		HUB,
		EMPLOYEE,
		RIST,
		// The sefira's own (main) passage.
		MAIN = SEFIRA
}
