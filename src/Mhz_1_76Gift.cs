/// <summary>
/// While the wearer also has equipment 300007, adds -10 mental and +10 attack speed to the base
/// bonus; otherwise only the base bonus is returned.
/// </summary>
public class Mhz_1_76Gift : EquipmentScriptBase
{
    public override EGObonusInfo GetBonus(UnitModel actor)
    {
        EGObonusInfo bonus = new EGObonusInfo();
        if (actor.HasEquipment(300007))
        {
            bonus.mental = -10;
            bonus.attackSpeed = 10;
        }
        return base.GetBonus(actor) + bonus;
    }
}
