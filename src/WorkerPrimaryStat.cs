/*
 * An agent's four primary stats: hp (fortitude, R), mental (prudence, W), work (temperance, B)
 * and battle (justice, P). The derived names read the stat that feeds them, as in
 * WorkerPrimaryStatBonus.
 */
public class WorkerPrimaryStat
{
    public int hp;
    public int mental;
    public int work;
    public int battle;

    public int maxHP
    {
        get { return hp; }
    }

    public int maxMental
    {
        get { return mental; }
    }

    public int cubeSpeed
    {
        get { return work; }
    }

    public int workProb
    {
        get { return work; }
    }

    public int movementSpeed
    {
        get { return battle; }
    }

    public int attackSpeed
    {
        get { return battle; }
    }
}
