/// <summary>
/// Gives a flat bonus of 3 to work probability for skill id 2, and uses the base result for every
/// other skill.
/// </summary>
public class HelperGift : EquipmentScriptBase
{
    public HelperGift()
    {

    }

    public override float GetWorkProbSpecialBonus(UnitModel actor, SkillTypeInfo skill)
    {
        if (skill.id == 2)
        {
            return 3f;
        }
        else
            return base.GetWorkProbSpecialBonus(actor, skill);
    }
}
