/// <summary>
/// Damage handling options: NORMAL, DONT_KILL or IGNORE_SHIELD, valued 0 to 2.
/// </summary>
public enum DamageOption
{
		NORMAL,
		DONT_KILL,
		IGNORE_SHIELD
}
