/// <summary>
/// Sets the W value to -1 when the wearer also holds equipment 400019, and otherwise returns the
/// base defense unchanged.
/// </summary>
public class OrchestraArmor : EquipmentScriptBase
{

    public OrchestraArmor()
    {
    }

    public override DefenseInfo GetDefense(UnitModel actor)
    {
        if (actor != null && actor.HasEquipment(400019))
        {
            DefenseInfo defense= base.GetDefense(actor);
            defense.W = -1f;

            return defense;
        }

        return base.GetDefense(actor);
    }

}
