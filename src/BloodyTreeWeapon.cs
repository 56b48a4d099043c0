public class BloodyTreeWeapon : EquipmentScriptBase
{
}
