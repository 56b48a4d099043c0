/// <summary>
/// Returns a special work bonus of 6 when the skill id is 1; any other skill gets the base value.
/// </summary>
public class MagicalGirl_2Gift : EquipmentScriptBase
{
    public override float GetWorkProbSpecialBonus(UnitModel actor, SkillTypeInfo skill)
    {
        if (skill.id == 1L)
        {
            return 6f;
        }
        return base.GetWorkProbSpecialBonus(actor, skill);
    }
}
