/// <summary>
/// Game modes; NONE is 0, followed by STORY_MODE, UNLIMIT_MODE, TUTORIAL and HIDDEN.
/// </summary>
public enum GameMode
{
		NONE,
		STORY_MODE,
		UNLIMIT_MODE,
		TUTORIAL,
		HIDDEN
}
