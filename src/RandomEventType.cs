/// <summary>
/// Seven random event types, PRIDE (0) through LUST (6).
/// </summary>
public enum RandomEventType
{
		PRIDE,
		ENVY,
		WRATH,
		SLOTH,
		GREED,
		GLUTTONY,
		LUST
}
