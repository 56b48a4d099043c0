/// <summary>
/// Run state: PLAYING (0), STOP (1) or PAUSE (2).
/// </summary>
public enum GameState
{
		PLAYING,
		STOP,
		PAUSE,
		// The names some scripts give the running state.
		PLAY = PLAYING,
		STAGE = PLAYING
}
