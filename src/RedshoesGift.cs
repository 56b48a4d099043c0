/// <summary>
/// While the wearer also has equipment 200003, adds -10 cube speed, +10 attack speed and +10 work
/// probability to the base bonus.
/// </summary>
public class RedshoesGift : EquipmentScriptBase
{
    public override EGObonusInfo GetBonus(UnitModel actor)
    {
        EGObonusInfo bonus = new EGObonusInfo();
        if (actor.HasEquipment(200003))
        {
            bonus.cubeSpeed = -10;
            bonus.attackSpeed = 10;
            bonus.workProb = 10;
        }
        return base.GetBonus(actor) + bonus;
    }
}
