/*
 * The E.G.O. gifts a unit wears, at most one per body region. A new gift replaces the one in its
 * region unless the player locked that region. Each gift may be hidden from the unit's view.
 */
using System.Collections.Generic;

public class UnitEGOgiftSpace
{
    public List<EGOgiftModel> gifts = new List<EGOgiftModel>();

    private List<EGOgiftModel> _hidden = new List<EGOgiftModel>();
    private List<EGOgiftAttachRegion> _locked = new List<EGOgiftAttachRegion>();

    public static EGOgiftAttachRegion GetRegion(EquipmentTypeInfo info)
    {
        return EGOGiftRegionKey.GetRegion(info.attachPos);
    }

    /// <summary>
    /// The shown name of a gift's region; empty for gear with no region.
    /// </summary>
    public static string GetRegionName(EquipmentTypeInfo info)
    {
        if (info == null || string.IsNullOrEmpty(info.attachPos))
        {
            return string.Empty;
        }
        return GetRegionName(GetRegion(info));
    }

    public static string GetRegionName(EGOgiftAttachRegion region)
    {
        return LocalizeTextDataModel.instance.GetText("EGOgift_Region_" + region);
    }

    /// <summary>
    /// The name of a region given by its number; empty when the number is no region.
    /// </summary>
    public static string GetRegionName(int region)
    {
        if (!System.Enum.IsDefined(typeof(EGOgiftAttachRegion), region))
        {
            return string.Empty;
        }
        return GetRegionName((EGOgiftAttachRegion)region);
    }

    public EGOgiftModel GetGift(EGOgiftAttachRegion region)
    {
        return gifts.Find(x => GetRegion(x.metaInfo) == region);
    }

    /// <summary>
    /// Wears gift, which the owner already holds; the gift it replaces is released. False when
    /// the region is locked and taken.
    /// </summary>
    public bool AttachGift(EGOgiftModel gift)
    {
        if (gift == null)
        {
            return false;
        }
        EGOgiftAttachRegion region = GetRegion(gift.metaInfo);
        EGOgiftModel old = GetGift(region);
        if (old != null)
        {
            if (_locked.Contains(region))
            {
                return false;
            }
            ReleaseGift(old);
        }
        gifts.Add(gift);
        gift.OnEquip(gift.owner);
        return true;
    }

    public void ReleaseGift(EGOgiftModel gift)
    {
        if (gifts.Remove(gift))
        {
            _hidden.Remove(gift);
            gift.OnRelease();
        }
    }

    public bool HasEquipment(int id)
    {
        return gifts.Exists(x => x.metaInfo.id == id);
    }

    public bool GetDisplayState(EGOgiftModel gift)
    {
        return !_hidden.Contains(gift);
    }

    public void SetDisplayState(EGOgiftModel gift, bool display)
    {
        _hidden.Remove(gift);
        if (!display)
        {
            _hidden.Add(gift);
        }
    }

    public bool GetLockStateUI(EquipmentTypeInfo info)
    {
        return _locked.Contains(GetRegion(info));
    }

    public void SetLockState(EGOgiftModel gift, bool locked)
    {
        EGOgiftAttachRegion region = GetRegion(gift.metaInfo);
        _locked.Remove(region);
        if (locked)
        {
            _locked.Add(region);
        }
    }
}
