public class BloodBathWeapon : EquipmentScriptBase
{
}
