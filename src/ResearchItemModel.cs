/*
 * One research of a department as the research window offers it. Research pays its cost in LOB
 * and records it for good in ResearchDataModel: under its own key, and under the name of the
 * special ability it grants, which the effects ask for (IsUpgradedAbility).
 */
public class ResearchItemModel
{
    public ResearchItemTypeInfo info;

    public ResearchItemModel(ResearchItemTypeInfo info)
    {
        this.info = info;
    }

    public static string GetKey(ResearchItemTypeInfo info)
    {
        return "research_" + info.id;
    }

    public bool IsResearched
    {
        get { return ResearchDataModel.instance.IsUpgradedAbility(GetKey(info)); }
    }

    /// <summary>
    /// Done once: false when already done or LOB is short.
    /// </summary>
    public bool Research()
    {
        if (IsResearched)
        {
            return false;
        }
        if (!MoneyModel.instance.Sub(info.upgradeInfo.cost))
        {
            UnityEngine.Debug.Log("[Research] " + GetKey(info) + " refused: " + info.upgradeInfo.cost + " LOB asked, " + MoneyModel.instance.money + " held");
            return false;
        }
        ResearchDataModel.instance.UpgradeAbility(GetKey(info));
        if (info.upgradeInfo.specialAbility != null && !string.IsNullOrEmpty(info.upgradeInfo.specialAbility.name))
        {
            ResearchDataModel.instance.UpgradeAbility(info.upgradeInfo.specialAbility.name);
        }
        UnityEngine.Debug.Log("[Research] " + GetKey(info) + " done for " + info.upgradeInfo.cost + " LOB, " + MoneyModel.instance.money + " left");
        return true;
    }
}
