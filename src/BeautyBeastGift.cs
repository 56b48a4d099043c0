/// <summary>
/// Has no overrides, so all behaviour comes from EquipmentScriptBase.
/// </summary>
public class BeautyBeastGift : EquipmentScriptBase
{
	public BeautyBeastGift()
	{
	}
}
