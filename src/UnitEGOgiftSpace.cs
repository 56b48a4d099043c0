/*
 * The E.G.O. gifts a unit wears, at most one per body region (a new gift replaces the one there).
 */
using System.Collections.Generic;

public class UnitEGOgiftSpace
{
    public List<EGOgiftModel> gifts = new List<EGOgiftModel>();

    public void AttachGift(EGOgiftModel gift)
    {
        if (gift == null)
        {
            return;
        }
        gifts.RemoveAll(x => x.metaInfo.attachPos == gift.metaInfo.attachPos);
        gifts.Add(gift);
    }

    public bool HasEquipment(int id)
    {
        return gifts.Exists(x => x.metaInfo.id == id);
    }
}
