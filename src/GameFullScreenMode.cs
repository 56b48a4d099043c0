/// <summary>
/// Screen modes: WINDOW (0) or FULLSCREEN_WINDOW (1).
/// </summary>
public enum GameFullScreenMode
{
		WINDOW,
		FULLSCREEN_WINDOW
}
