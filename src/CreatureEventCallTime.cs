/// <summary>
/// When a creature event fires: Immediately, OnRoomEnter or onRelease.
/// </summary>
public enum CreatureEventCallTime
{
		Immediately,
		OnRoomEnter,
		onRelease
}
