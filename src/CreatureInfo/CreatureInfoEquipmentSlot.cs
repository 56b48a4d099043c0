/*
 * EquipSlot holds the UI references for one equipment entry, along with the equipment's model,
 * type info and make info. It also drives a block overlay that shows a required observation level.
 * GiftSlot extends it for gifts. It fills the name with a region suffix and, for type info, the
 * picture and description, and it writes a title that may include an acquisition chance. Both
 * types are serializable, so their fields are set in the inspector inside a component.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

namespace CreatureInfo
{
    [System.Serializable]
    public class EquipSlot
    {
        public GameObject ActiveControl;
        public GameObject BlockControl;
        public Text BlockText;

        [Header("UI Common")]
        public Text Title;
        public Image Outlook;
        public Text ItemName;

        private EquipmentTypeInfo _info;
        private EquipmentModel _model;

        public EquipmentTypeInfo Info
        {
            get
            {
                return _info;
            }
        }
        public EquipmentModel Model
        {
            get
            {
                return _model;
            }
        }

        private CreatureEquipmentMakeInfo makeInfo;
        /// <summary>
        /// true hides the overlay. false shows it with the localized observation-level label
        /// followed by the level number.
        /// </summary>
        public void CheckBlocked(bool state, int level)
        {
            if (state)
            {
                BlockControl.gameObject.SetActive(false);
            }
            else
            {
                BlockControl.gameObject.SetActive(true);
                BlockText.text = LocalizeTextDataModel.instance.GetText("CreatureInfo_ObserveLevel") + " " + level;
            }
        }
        /// <summary>
        /// Replaces the block text with the localized string for the key str, without changing
        /// whether the overlay is visible.
        /// </summary>
        public  void NoData(string str)
        {
            BlockText.text = LocalizeTextDataModel.instance.GetText(str);
        }
        /// <summary>
        /// The base version always reports open at level 1; subclasses can override it.
        /// </summary>
        public virtual bool CheckOpened(out int level)
        {
            level = 1;
            return true;
        }
        public virtual void SetModel(EquipmentModel Model)
        {
            _model = Model;
        }
        public virtual void SetModel(EquipmentTypeInfo info)
        {
            _info = info;
        }
        public CreatureEquipmentMakeInfo MakeInfo
        {
            get
            {
                return makeInfo;
            }
        }
        public virtual void SetEquipInfo(CreatureEquipmentMakeInfo i)
        {
            makeInfo = i;
        }

    }
    [System.Serializable]
    public class GiftSlot : EquipSlot
    {
        public Image ItemImage;
        public Text ItemTrait;

        private EGOgiftModel GiftModel
        {
            get
            {
                return Model as EGOgiftModel;
            }
        }

        public override void SetModel(EquipmentModel Model)
        {
            base.SetModel(Model);
            StringBuilder sb = new StringBuilder();

            // The name is built as "Name (Region)" when the region is non-empty, so name X with
            // region R gives "X (R)"; otherwise just the name is shown.
            sb.Append(Model.metaInfo.Name);
            string regionName = UnitEGOgiftSpace.GetRegionName(Model.metaInfo);
            if(!string.IsNullOrEmpty(regionName))
                sb.AppendFormat(" ({0})", regionName);
            
            ItemName.text = sb.ToString();
            // The model overload sets no picture, so it clears any sprite left from earlier data;
            // ItemTrait is not touched here.
            ItemImage.sprite = null;
        }
        public void SetProb(float prob)
        {
            // prob is a fraction shown as a whole percent, so 0.25 gives "GiftTitle (Prob:25%)"
            // with the localized labels.
            Title.text = string.Format("{0} ({1}:{2:f0}%)", LocalizeTextDataModel.instance.GetText("Inventory_GiftTitle"),
                LocalizeTextDataModel.instance.GetText("CreatureInfo_Prob"), prob * 100);
        }
        public void SetEmpty()
        {
            // Puts back the plain title with no probability.
            Title.text = LocalizeTextDataModel.instance.GetText("Inventory_GiftTitle");
        }
        public override void SetModel(EquipmentTypeInfo info)
        {
            base.SetModel(info);
            StringBuilder sb = new StringBuilder();

            sb.Append(info.Name);
            string regionName = UnitEGOgiftSpace.GetRegionName(info);
            if (!string.IsNullOrEmpty(regionName))
                sb.AppendFormat(" ({0})", regionName);

            ItemName.text = sb.ToString();

            Sprite sprite = null;
            // The picture is looked up by the region from attachPos together with the sprite name,
            // and preserveAspect keeps its proportions.
            sprite = WorkerSprite.WorkerSpriteManager.instance.GetAttachmentSprite(EGOGiftRegionKey.GetRegion(info.attachPos), info.sprite);
           
            ItemImage.sprite = sprite;
            ItemImage.preserveAspect = true;

            ItemTrait.text = info.Description;
        }
    }
}
