/// <summary>
/// Internal isolate colors: NONE (0), GRAY (1) or GOLD (2).
/// </summary>
internal enum IsolateColor
{
		NONE,
		GRAY,
		GOLD
}
