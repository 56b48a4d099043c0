/// <summary>
/// Effect lifetime kinds: NORMAL (0) or UNSCALED (1).
/// </summary>
public enum EffectLifetimeType
{
		NORMAL,
		UNSCALED
}
