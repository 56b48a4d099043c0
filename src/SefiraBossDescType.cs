/// <summary>
/// Kinds of a core suppression's lines: DEFAULT ones, BATTLE ones a fighting core speaks, and
/// OVERLOAD1 to OVERLOAD5 for the rising stages of the fight.
/// </summary>
public enum SefiraBossDescType
{
    DEFAULT,
    BATTLE,
    OVERLOAD1,
    OVERLOAD2,
    OVERLOAD3,
    OVERLOAD4,
    OVERLOAD5
}
