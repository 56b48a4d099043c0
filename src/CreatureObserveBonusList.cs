/*
 * Sums the observation bonuses of one kind that unlock at or below a given level, so bonuses stack
 * as the level rises.
 */
using System.Collections.Generic;

public class CreatureObserveBonusList
{
    public List<CreatureObserveBonusData> bonusList = new List<CreatureObserveBonusData>();

    public void Init(List<CreatureObserveBonusData> list)
    {
        bonusList = list;
    }
    
    public int GetProbBonus(int level)
    {
        int ret = 0;

        // Example: PROB entries at level 1 (value 5) and level 3 (value 10) give 5 for level 2 and
        // 15 for level 3.
        foreach(var data in bonusList)
        {
            if(data.bonus == CreatureObserveBonusData.BonusType.PROB && data.level <= level)
            {
                ret += data.value;
            }
        }

        return ret;
    }

    public int GetSpeedBonus(int level)
    {
        int ret = 0;

        foreach (var data in bonusList)
        {
            if (data.bonus == CreatureObserveBonusData.BonusType.SPEED && data.level <= level)
            {
                ret += data.value;
            }
        }

        return ret;
    }

}
