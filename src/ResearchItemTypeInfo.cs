/*
 * Static data of one research upgrade as GameStaticDataLoader reads it from ResearchItemList.xml:
 * its department (by the sefira's index string, "1" for Malkut), its icon, its texts and what it
 * upgrades.
 */
public class ResearchItemTypeInfo
{
    public int id;
    public string sephira = string.Empty;
    public string iconSrc = string.Empty;
    public ResearchItemDesc desc = new ResearchItemDesc();
    public ResearchUpgradeInfo upgradeInfo = new ResearchUpgradeInfo();

    public static int CompareById(ResearchItemTypeInfo a, ResearchItemTypeInfo b)
    {
        return a.id.CompareTo(b.id);
    }

    /// <summary>
    /// The texts of the research in the current language (the data gives their text ids).
    /// </summary>
    public ResearchItemDesc GetDesc()
    {
        ResearchItemDesc result = new ResearchItemDesc();
        result.name = LocalizeTextDataModel.instance.GetText(desc.name);
        result.shortDesc = LocalizeTextDataModel.instance.GetText(desc.shortDesc);
        result.desc = LocalizeTextDataModel.instance.GetText(desc.desc);
        result.next = desc.next;
        return result;
    }

    public UnityEngine.Sprite GetIcon()
    {
        return UnityEngine.Resources.Load<UnityEngine.Sprite>(iconSrc);
    }
}
