/// <summary>
/// Adds +10 work probability while the wearer's current work targets a creature with metadata id
/// 100009, summed with the base bonus; with no current skill only the base bonus is returned.
/// </summary>
internal class OneBadManyGoodGift : EquipmentScriptBase
{
    public override EGObonusInfo GetBonus(UnitModel actor)
    {
        AgentModel agent = actor as AgentModel;
        EGObonusInfo bonus = new EGObonusInfo();
        if (agent.currentSkill != null && agent.currentSkill.targetCreature.metadataId == 100009L)
        {
            bonus.workProb = 10;
        }
        return bonus + base.GetBonus(actor);
    }
}
