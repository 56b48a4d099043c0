/// <summary>
/// Mental damage options: NORMAL (0) or IGNORE_DEFENSE (1).
/// </summary>
public enum MentalDamageOption
{
		NORMAL,
		IGNORE_DEFENSE
}
