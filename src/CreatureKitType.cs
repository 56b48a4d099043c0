/// <summary>
/// Creature kit kinds; NONE is 0, then EQUIP, CHANNEL and ONESHOT.
/// </summary>
public enum CreatureKitType
{
		NONE,
		EQUIP,
		CHANNEL,
		ONESHOT
}
