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
}
