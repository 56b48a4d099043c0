/// <summary>
/// Effect lifetime kinds: NORMAL (0) or UNSCALED (1).
/// </summary>
public enum EffectLifetimeType
{
		NORMAL,
		UNSCALED,
		// The names the effect scripts give them: scaled by the game's time, or not.
		Scaled = NORMAL,
		Unscaled = UNSCALED
}
