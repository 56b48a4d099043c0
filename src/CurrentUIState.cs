/// <summary>
/// Current UI state: DEFAULT (0) or UNIT_WINDOW (1).
/// </summary>
public enum CurrentUIState
{
		DEFAULT,
		UNIT_WINDOW
}
