/// <summary>
/// Weapon choice: KNIFE (0) or RIFLE (1).
/// </summary>
public enum RabbitWeaponEnum
{
		KNIFE,
		RIFLE
}
