/*
 * Snaps a RectTransform's anchors and pivot to one of nine points on a 3x3 grid chosen by the enum
 * value, then logs the three values it set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Legacy
{
    public enum AnchorPivotPos
    {
        LEFTUP,
        UP,
        RIGHTUP,
        LEFT,
        CENTER,
        RIGHT,
        LEFTDOWN,
        DOWN,
        RIGHTDOWN
    }
    public class OverlayController : MonoBehaviour
    {
        public static void SetAnchorPivot(RectTransform target,AnchorPivotPos pos)
        {
            int pos_int = (int)pos;
            int i = pos_int / 3;
            int j = pos_int % 3;
            Vector2 anchorMin;
            Vector2 anchorMax;
            if (pos == AnchorPivotPos.CENTER)
            {
                i = 1;
                j = 1;
            }

            // Row i = value / 3 and column j = value % 3 pick the point; for example, RIGHTDOWN
            // (8) gives i = 2 and j = 2, so the pivot is (1, 0), the bottom-right corner, and both
            // anchors collapse onto it.
            Vector2 pivot = new Vector2(j * 0.5f, 1 - i * 0.5f);
            anchorMin = anchorMax = pivot;

            target.anchorMax = anchorMax;
            target.anchorMin = anchorMin;
            target.pivot = pivot;

            Debug.Log(target.anchorMax);
            Debug.Log(target.anchorMin);
            Debug.Log(target.pivot);
        }
    }
}
