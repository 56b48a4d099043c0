/*
 * Fills one creature mood row with a localized label, its range text and an icon, colouring the
 * icon, range and label with the colour looked up for that mood.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CreatureInfo
{
    public class CreatureInfoStatFeelingStateSlot : MonoBehaviour
    {
        public RectTransform RectTransform
        {
            get
            {
                return base.GetComponent<RectTransform>();
            }
        }

        /// <summary>
        /// Index 0, 1 and 2 give the bad, normal and good labels, and any other index leaves the
        /// label empty. Label is optional, and a missing one skips both its text and its colour.
        /// </summary>
        public void SetData(int index, string rangeDesc)
        {
            if (this.Label != null)
            {
                string text = string.Empty;
                switch (index)
                {
                    case 0:
                        text = LocalizeTextDataModel.instance.GetText("CreatureState_Bad");
                        break;
                    case 1:
                        text = LocalizeTextDataModel.instance.GetText("CreatureState_Normal");
                        break;
                    case 2:
                        text = LocalizeTextDataModel.instance.GetText("CreatureState_Good");
                        break;
                }
                this.Label.text = text;
            }
            this.RangeText.text = rangeDesc;
            Sprite sprite = null;
            Color color = Color.white;
            // Feeling states run opposite to the index: index 0 asks for state 3 and index 2 asks
            // for state 1.
            CreatureLayer.IsolateRoomUIData.GetFeelingStateData((CreatureFeelingState)(3 - index), out sprite, out color);
            this.Icon.sprite = sprite;
            this.Icon.color = (this.RangeText.color = color);
            if (this.Label != null)
            {
                this.Label.color = color;
            }
        }

        private void Start()
        {
        }

        private void Update()
        {
        }

        public Text Label;

        public Text RangeText;

        public Image Icon;
    }
}
