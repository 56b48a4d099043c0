/*
 * The gear section of the creature info window: the weapon and armour made from the creature and
 * its gift, from the creature's data. A slot stays blocked below the observation level its gear
 * needs; the gift slot shows its chance. A make button buys its gear at the cost after upgrades
 * and puts it in the facility's stock.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CreatureInfo
{
    public class CreatureInfoEquipmentRoot : CreatureInfoController
    {
        public EquipSlot WeaponSlot;
        public EquipSlot ArmorSlot;
        public GiftSlot GiftSlot;
        public Text WeaponCost;
        public Text ArmorCost;
        public Button WeaponMake;
        public Button ArmorMake;

        private void Start()
        {
            WeaponMake.onClick.AddListener(() => OnClickMake(WeaponSlot));
            ArmorMake.onClick.AddListener(() => OnClickMake(ArmorSlot));
        }

        public override void Initialize(CreatureModel creature)
        {
            base.Initialize(creature);
            Refresh();
        }

        public override void Initialize()
        {
            base.Initialize();
            Refresh();
        }

        private int ObserveLevel
        {
            get { return ObserveInfo == null ? 0 : ObserveInfo.observeProgress; }
        }

        private void Refresh()
        {
            SetSlot(WeaponSlot, WeaponCost, EquipmentTypeInfo.EquipmentType.WEAPON);
            SetSlot(ArmorSlot, ArmorCost, EquipmentTypeInfo.EquipmentType.ARMOR);
            CreatureEquipmentMakeInfo gift = MetaInfo.GetGiftMakeInfo();
            GiftSlot.SetEquipInfo(gift);
            if (gift == null)
            {
                GiftSlot.SetEmpty();
                GiftSlot.CheckBlocked(false, 0);
                GiftSlot.NoData("CreatureInfo_NoData");
                GiftSlot.ItemName.text = string.Empty;
                GiftSlot.ItemTrait.text = string.Empty;
                return;
            }
            GiftSlot.SetModel(gift.equipTypeInfo);
            GiftSlot.SetProb(gift.GetProb());
            GiftSlot.CheckBlocked(ObserveLevel >= gift.level, gift.level);
        }

        private void SetSlot(EquipSlot slot, Text cost, EquipmentTypeInfo.EquipmentType type)
        {
            CreatureEquipmentMakeInfo make = MetaInfo.equipMakeInfos.Find(x => x.equipTypeInfo.type == type);
            slot.SetEquipInfo(make);
            if (make == null)
            {
                slot.CheckBlocked(false, 0);
                slot.NoData("CreatureInfo_NoData");
                slot.ItemName.text = string.Empty;
                cost.text = string.Empty;
                return;
            }
            slot.SetModel(make.equipTypeInfo);
            slot.ItemName.text = make.equipTypeInfo.Name;
            cost.text = make.GetCostAfterUpgrade().ToString();
            slot.CheckBlocked(ObserveLevel >= make.level, make.level);
        }

        /// <summary>
        /// Buys the slot's gear: refused while the slot is blocked or the cost can't be paid.
        /// </summary>
        public bool OnClickMake(EquipSlot slot)
        {
            CreatureEquipmentMakeInfo make = slot.MakeInfo;
            if (make == null || ObserveLevel < make.level)
            {
                return false;
            }
            int cost = make.GetCostAfterUpgrade();
            if (!MoneyModel.instance.Sub(cost))
            {
                Debug.Log("[CreatureInfo] " + make.equipTypeInfo.Name + " refused: " + cost + " LOB asked, " + MoneyModel.instance.money + " held");
                return false;
            }
            InventoryModel.Instance.CreateEquipment(make.equipTypeInfo.id);
            Debug.Log("[CreatureInfo] " + make.equipTypeInfo.Name + " made for " + cost + " LOB, " + MoneyModel.instance.money + " left");
            return true;
        }
    }
}
