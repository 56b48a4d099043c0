/// <summary>
/// Overrides nothing, so every hook keeps the EquipmentScriptBase behaviour.
/// </summary>
public class FairyWeapon : EquipmentScriptBase
{
}
