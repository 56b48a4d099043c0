/// <summary>
/// While the weapon is prepared, a REDHOOD_ARMOR buf raises movementSpeed by 30% of the actor's
/// movement. The buf lasts until OnCancelWeapon removes it.
/// </summary>
public class RedHoodArmor : EquipmentScriptBase
{
    const float _moveBufRatio = 0.3f;

    public RedHoodArmor()
    {

    }

    public override void OnPrepareWeapon(UnitModel actor)
    {
        base.OnPrepareWeapon(actor);

        if(actor != null)
        {
            UnitStatBuf buf = new UnitStatBuf(float.MaxValue,UnitBufType.REDHOOD_ARMOR);
            buf.duplicateType = BufDuplicateType.ONLY_ONE;

            // Example: movement 4 gives movementSpeed 1.2, fixed at the moment the weapon is
            // prepared.
            buf.movementSpeed = actor.movement * _moveBufRatio;
            actor.AddUnitBuf(buf);
            return;
        }

    }

    public override void OnCancelWeapon(UnitModel actor)
    {
        actor.RemoveUnitBuf(actor.GetUnitBufByType(UnitBufType.REDHOOD_ARMOR));
    }
}
