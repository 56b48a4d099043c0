/*
 * Works out a crafting entry's effective cost and success chance after upgrades.
 */
using UnityEngine;

public class CreatureEquipmentMakeInfo
{
    public EquipmentTypeInfo equipTypeInfo;
    public int level;
    public int cost;
    public float prob;

    public int GetCostAfterUpgrade()
    {
        int decriment = 0;
        decriment += SefiraAbilityValueInfo.binahOfficerAliveValues[SefiraManager.instance.GetOfficerAliveLevel(SefiraEnum.BINAH)];
        // decriment is a percentage: a cost of 100 with 20 gives 100 - 20 = 80. The cast truncates
        // the reduction, and Max keeps the result at 0 when the cut exceeds 100.
        return Mathf.Max(0, cost - (int)(cost * decriment / 100f));
    }

    public float GetProb()
    {
        if (ResearchDataModel.instance.IsUpgradedAbility("add_efo_gift_prob"))
        {
            // With the upgrade, the stored chance is doubled, so 0.3 becomes 0.6.
            float increment = (prob + prob);
            return increment;
        }

        return prob;
    }
}
