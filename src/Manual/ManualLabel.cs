/*
 * Builds one manual label block from layout data: Init parents the block under the manual's data
 * area, sets its position, size and row spacing, then adds one prefab text line per label unit.
 * Each line gets localized text with an optional arrow or running number in front. A label-wide
 * font size cap and a per-line or label-wide line height are applied when set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Manual
{
    public class ManualLabel : MonoBehaviour
    {
        /// <summary>
        /// Prefab path loaded once per label unit to make each text line.
        /// </summary>
        private const string unitSrc = "UIComponent/Manual/ManualLabelText";


        public LabelData labelData;

        public RectTransform RectTransform
        {
            get
            {
                return gameObject.GetComponent<RectTransform>();
            }
        }

        public VerticalLayoutGroup verticalLayout
        {
            get
            {
                return GetComponent<VerticalLayoutGroup>();
            }
        }

        /// <summary>
        /// Must run after ManualUI.Instance exists, since the block is parented under its
        /// dataParent.
        /// </summary>
        public void Init(LabelData labelData)
        {
            this.labelData = labelData;

            int globalFontSize = labelData.globalFontSize;

            verticalLayout.spacing = labelData.space;

            // Parenting first, then resetting local position, scale and rotation, keeps the
            // parent's transform from skewing the block before the layout position and size are
            // applied.
            RectTransform.SetParent(ManualUI.Instance.dataParent);
            RectTransform.localPosition = Vector3.zero;
            RectTransform.localScale = Vector3.one;
            RectTransform.localRotation = Quaternion.Euler(Vector3.zero);

            RectTransform.anchoredPosition = new Vector2(labelData.x, labelData.y);
            RectTransform.sizeDelta = new Vector2(labelData.w, labelData.h);

            // ARROW puts the same marker on every line, NUMERIC uses a format slot filled per
            // line, and any other type leaves the prefix empty.
            LabelData.PrefixType prefixType = labelData.prefix;
            string prefix = string.Empty;
            if (prefixType == LabelData.PrefixType.ARROW)
            {
                prefix = "▶ ";
            }
            else if (prefixType == LabelData.PrefixType.NUMERIC)
            {
                prefix = "{0}. ";
            }

            // Numbering starts at 1 and advances only for NUMERIC lines.
            int i = 1;
            foreach (LabelData.LabelUnit labelUnit in labelData.list)
            {
                string textId = labelUnit.id;



                string result = LocalizeTextDataModel.instance.GetText(textId);

                GameObject gameObject = Prefab.LoadPrefab(unitSrc);
                Text text = gameObject.GetComponent<Text>();

                if (prefixType != LabelData.PrefixType.NUMERIC)
                {
                    text.text = prefix + result;
                }
                else
                {
                    // For example, on the second unit with text "Open door", "{0}. " is
                    // formatted with i = 2 into "2. " and followed by "Open door".
                    result = string.Format(prefix, i) + result; i++;
                    text.text = result;
                }

                gameObject.name = labelUnit.id;

                // A value of -1 means no label-wide cap, so the prefab's own max size is kept.
                if (globalFontSize != -1)
                {
                    text.resizeTextMaxSize = globalFontSize;
                }

                // A positive per-unit slot height wins; otherwise the label-wide height applies
                // unless it is -1, in which case the prefab height stays.
                if (labelUnit.slotHeight > 0f)
                {
                    text.rectTransform.sizeDelta = new Vector2(text.rectTransform.sizeDelta.x, labelUnit.slotHeight);
                }
                else if (labelData.globalHeight != -1f)
                {
                    text.rectTransform.sizeDelta = new Vector2(text.rectTransform.sizeDelta.x, labelData.globalHeight);
                }

                // Added as a child of this block, so the vertical layout group stacks the lines in
                // list order.
                text.rectTransform.SetParent(RectTransform);
                text.rectTransform.localScale = Vector3.one;
                text.rectTransform.localPosition = Vector3.zero;
            }
        }
    }
}
