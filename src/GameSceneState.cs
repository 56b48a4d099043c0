/// <summary>
/// Scene state: STORY (0) or MAINGAME (1).
/// </summary>
public enum GameSceneState
{
		STORY,
		MAINGAME
}
