/// <summary>
/// Cursor kinds, from NORMAL (0) to BULLET_SLOW (16); NONE sits at 5, not 0.
/// </summary>
public enum MouseCursorType
{
		NORMAL,
		SCROLL,
		CLICK,
		LEFT,
		RIGHT,
		NONE,
		SCOPE,
		SUPPRESS,
		SCOPE2,
		BULLET_EXECUTION,
		BULLET_HEALTH,
		BULLET_MENTAL,
		BULLET_SHIELD_R,
		BULLET_SHIELD_W,
		BULLET_SHIELD_B,
		BULLET_SHIELD_P,
		BULLET_SLOW
}
