/// <summary>
/// Has no overrides, so every hook falls back to EquipmentScriptBase.
/// </summary>
public class FireBirdArmor : EquipmentScriptBase
{

    public FireBirdArmor()
    {
    }

}
