/*
 * Narrows a kit data row, and its left and right halves, in proportion to how far the row sits
 * below a reference transform, recomputed every frame. Update does nothing until SetRect supplies
 * that reference. After that, GetDiff measures the vertical gap and SetWidth scales the three
 * rects from it. The row also holds the record, use and cost labels and a disabled overlay object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CreatureInfo
{
    public class CreatureInfoKitDataSlot : MonoBehaviour
    {
        /// <summary>
        /// Full row width when the ratio is 1. The left and right halves scale from the serialized
        /// start widths by the same ratio.
        /// </summary>
        private const float defWidth = 1229.7f;
        private const float defHeightDeltaPivot = 82.75f;
        private const float defHeightValue = 0.02f;

        [Header("Width Realted - no need to edit")]
        public RectTransform positionRef;
        public RectTransform left;
        public RectTransform right;

        [SerializeField]
        float startLeftWidth = 591.42f;
        [SerializeField]
        float startRightWidth = 704.34f;
        [SerializeField]
        float startRightPositionFix = 8f;

        [Header("Data Section")]
        public Text Left_RecordText;
        public Text Right_UseText;
        public Text needCostText;

        [SerializeField]
        public GameObject disabled;

        RectTransform rect { get { return GetComponent<RectTransform>(); } }

        public void SetRect(RectTransform reference)
        {
            positionRef = reference;
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            if(positionRef != null)
            {
                float diff = GetDiff();
                SetWidth(diff);
            }
        }

        public float GetDiff()
        {
            // Positive when the reference sits above this row in anchored space.
            return positionRef.anchoredPosition.y - rect.anchoredPosition.y;
        }

        public void SetWidth(float diff)
        {
            // Every 82.75 units of gap takes 0.02 off the ratio. A gap of 165.5 gives ratio 2 and
            // 0.04 off, so realRatio is 0.96 and the row width is 1229.7 × 0.96 ≈ 1180.5.
            float ratio = diff / defHeightDeltaPivot;
            float defaultDiff = ratio * defHeightValue;
            float realRatio = 1 - defaultDiff;
            if (realRatio > 1f) // 혹시라도 스위치 고장시 1보다 크면
                realRatio = 1f; //강제로 역치고정한다 

            float realWidth = defWidth * realRatio;
            float leftWidth = startLeftWidth * realRatio;
            float rightWidth = startRightWidth * realRatio;

            rect.sizeDelta = new Vector2(realWidth, rect.sizeDelta.y);
            left.sizeDelta = new Vector2(leftWidth, left.sizeDelta.y);
            // The right half also gains startRightPositionFix scaled by diff / 413, since 1 − (413
            // − diff) / 413 reduces to that. At diff 413 it gains the full fix, which is 8 by
            // default.
            right.sizeDelta = new Vector2(rightWidth + startRightPositionFix * (1 - ((413f - diff) / 413f)), right.sizeDelta.y);
        }
    }
}
