/// <summary>
/// Numbering starts at 1, so NORMAL is 1 and OTHERPANIC is 5; the default 0 names no member.
/// </summary>
public enum LyricTypeNew
{
		NORMAL = 1,
		PANIC,
		HORROR,
		OTHERDEAD,
		OTHERPANIC
}
