/// <summary>
/// Declares only a constructor; every hook is inherited from EquipmentScriptBase.
/// </summary>
public class FreischutzGift : EquipmentScriptBase
{
	public FreischutzGift()
	{
	}
}
