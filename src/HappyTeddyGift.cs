/// <summary>
/// Returns a fixed work-probability bonus of 3 for the skill with id 3, and defers to the base for
/// any other skill.
/// </summary>
public class HappyTeddyGift : EquipmentScriptBase
{
    public HappyTeddyGift()
    {

    }

    public override float GetWorkProbSpecialBonus(UnitModel actor, SkillTypeInfo skill)
    {
        if (skill.id == 3)
        {
            return 3f;
        }
        else
            return base.GetWorkProbSpecialBonus(actor, skill);
    }
}
