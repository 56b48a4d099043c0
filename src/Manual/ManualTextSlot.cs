/*
 * Shows one localized text block in the manual: Init names the object after the text id, fills in
 * the localized string with the given max font size, and places the block under the manual's data
 * area at the layout position and size.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Manual
{
    public class ManualTextSlot : MonoBehaviour
    {
        public TextData textData;
        public Text text;

        public RectTransform RectTransform
        {
            get
            {
                return gameObject.GetComponent<RectTransform>();
            }
        }

        public void Init(TextData textData)
        {
            this.textData = textData;

            this.gameObject.name = textData.textId;

            string result = LocalizeTextDataModel.instance.GetText(textData.textId);

            text.text = result;

            text.resizeTextMaxSize = textData.fontSize;

            // The local transform is reset right after parenting so only the layout values below
            // decide placement.
            RectTransform.SetParent(ManualUI.Instance.dataParent);
            RectTransform.localScale = Vector3.one;
            RectTransform.localRotation = Quaternion.Euler(Vector3.zero);
            RectTransform.localPosition = Vector3.zero;

            // Holds the block's width and height, which become its size; the anchored position
            // then comes from x and y.
            Vector2 pivot = new Vector2(textData.w, textData.h);
            RectTransform.sizeDelta = pivot;
            RectTransform.anchoredPosition = new Vector2(textData.x, textData.y);

        }
    }
}
