/// <summary>
/// One observation reward: at a given level, a speed or probability bonus value.
/// </summary>
public class CreatureObserveBonusData
{
    public enum BonusType
    {
        SPEED,
        PROB
    }

    public int level;
    public BonusType bonus;
    public int value;
}
