/// <summary>
/// Keeps every EquipmentScriptBase behaviour, since it overrides no member.
/// </summary>
public class GalaxyBoyWeapon : EquipmentScriptBase
{
}
