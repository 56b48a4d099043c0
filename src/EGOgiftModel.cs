/*
 * An E.G.O. gift: worn on one body region, it raises the wearer's stats (GetBonus).
 */
public class EGOgiftModel : EquipmentModel
{
    public static EGOgiftModel MakeGift(EquipmentTypeInfo info)
    {
        if (info == null)
        {
            return null;
        }
        EGOgiftModel gift = new EGOgiftModel();
        gift.Init(info);
        return gift;
    }
}
