/// <summary>
/// The magical girl's first form, whose attack phases MagicalGirl still names its skills by: the
/// animator's AttackType of the normal and the special skill.
/// </summary>
public class MagicalGirl_1
{
    public enum AttackPhase
    {
        NORMAL,
        SPECIAL
    }
}
