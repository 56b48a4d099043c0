/// <summary>
/// Death kinds, NORMAL (0) through SPECIAL (5), including three panic variants.
/// </summary>
public enum DeadType
{
		NORMAL,
		PANIC,
		PANIC_SUICIDE,
		PANIC_SUICIDE_OFFICER,
		EXECUTION,
		SPECIAL
}
