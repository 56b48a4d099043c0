/// <summary>
/// Faction action type: HOSTILE (0) or FRIENDLY (1).
/// </summary>
public enum FactionActionType
{
		HOSTILE,
		FRIENDLY
}
