/// <summary>
/// Research kinds: NORMAL (0), PASSIVE (1) or WEAPON (2).
/// </summary>
public enum ResearchType
{
		NORMAL,
		PASSIVE,
		WEAPON
}
