/// <summary>
/// Creature work kind: NORMAL (0), KIT (1) or ORDEAL (2).
/// </summary>
public enum CreatureWorkType
{
		NORMAL,
		KIT,
		ORDEAL
}
