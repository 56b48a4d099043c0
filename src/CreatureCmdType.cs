/// <summary>
/// Creature command kinds: NONE (0, the default) or MOVE (1).
/// </summary>
public enum CreatureCmdType
{
		NONE,
		MOVE
}
