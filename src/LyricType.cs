/// <summary>
/// Lyric categories, from DAY1 (0) to I (12).
/// </summary>
public enum LyricType
{
		DAY1,
		DAY,
		DAYSMALL,
		CHAT,
		MENTALBAD,
		LEVELUP,
		ESCAPE,
		SAD,
		TIRED,
		D,
		S,
		C,
		I
}
