/// <summary>
/// Play speed block functions, TIMESTOP_PAUSE (0) to ESCAPE (6).
/// </summary>
public enum PlaySpeedSettingBlockFunction
{
		TIMESTOP_PAUSE,
		TIMESTOP_RESUME,
		TIMESTOP,
		SPEEDMULTIPLIER,
		ALL,
		MANUAL,
		ESCAPE
}
