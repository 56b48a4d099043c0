/// <summary>
/// Adds a DUMMY_WEAPON UnitStatBuf with movementSpeed 5 on prepare and removes it, looked up by
/// type, on cancel.
/// </summary>
public class DummyWeapon : EquipmentScriptBase
{
	public override void OnPrepareWeapon(UnitModel actor)
	{
		UnitStatBuf unitStatBuf = new UnitStatBuf(30000f, UnitBufType.DUMMY_WEAPON);
		unitStatBuf.movementSpeed = 5f;
		actor.AddUnitBuf(unitStatBuf);
	}

	public override void OnCancelWeapon(UnitModel actor)
	{
		actor.RemoveUnitBuf(actor.GetUnitBufByType(UnitBufType.DUMMY_WEAPON));
	}
}
