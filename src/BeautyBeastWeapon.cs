public class BeautyBeastWeapon : EquipmentScriptBase
{
}
