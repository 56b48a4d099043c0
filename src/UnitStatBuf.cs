/*
 * Timed container for stat bonuses: callers fill the public fields and primaryStat after
 * construction. This class only zeroes the primary bonus and sets the time and, optionally, the
 * buf type.
 */
using UnityEngine;

public class UnitStatBuf : UnitBuf
{
    public WorkerPrimaryStatBonus primaryStat;

    public int maxHp;
    public int maxMental;

    public int cubeSpeed;
    public int workProb;
    public float movementSpeed;
    public float attackSpeed;

    public UnitStatBuf(float time)
    {
        duplicateType = BufDuplicateType.ONLY_ONE;
        primaryStat = new WorkerPrimaryStatBonus();
        primaryStat.hp = 0;
        primaryStat.mental = 0;
        primaryStat.battle = 0;
        primaryStat.work = 0;
        this.remainTime = time;
    }
    /// <summary>
    /// Same as the single-argument constructor, but also sets type, which the other constructor
    /// leaves at its base default.
    /// </summary>
    public UnitStatBuf(float time, UnitBufType type)
    {
        duplicateType = BufDuplicateType.ONLY_ONE;
        this.type = type;
        primaryStat = new WorkerPrimaryStatBonus();
        primaryStat.hp = 0;
        primaryStat.mental = 0;
        primaryStat.battle = 0;
        primaryStat.work = 0;
        this.remainTime = time;
    }
}
