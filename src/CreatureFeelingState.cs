/// <summary>
/// Creature feeling levels; NONE (0) comes before GOOD, NORM and BAD.
/// </summary>
public enum CreatureFeelingState
{
		NONE,
		GOOD,
		NORM,
		BAD,
		// The highest feeling after which a counter creature's qliphoth counter rises again.
		Activate = NORM
}
