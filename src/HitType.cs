/// <summary>
/// Hit types; NORMAL (0) is the sole member and the default.
/// </summary>
public enum HitType
{
		NORMAL
}
