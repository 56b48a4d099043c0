/// <summary>
/// Creature work kind: NORMAL (0) or KIT (1).
/// </summary>
public enum CreatureWorkType
{
		NORMAL,
		KIT
}
