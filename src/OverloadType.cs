/// <summary>
/// Overload kinds; DEFAULT is 0, then GOLDEN, BLACKFOG, WAVE and COLUMN.
/// </summary>
public enum OverloadType
{
		DEFAULT,
		GOLDEN,
		BLACKFOG,
		WAVE,
		COLUMN
}
