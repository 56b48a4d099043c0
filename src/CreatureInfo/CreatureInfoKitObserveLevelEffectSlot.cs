/*
 * Shows one observation level grade as lit or dim. When enabled, it turns the outline on and uses
 * the current info window's bright color. When disabled, it drops the outline and uses that
 * window's enabled-text color.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CreatureInfo
{
    public class CreatureInfoKitObserveLevelEffectSlot : MonoBehaviour
    {
        public Image GradeImage;
        public Outline GradeOutline;

        public void SetState(bool isEnabled)
        {
            GradeOutline.enabled = isEnabled;
            if (isEnabled)
                GradeImage.color = CreatureInfoWindow.CurrentWindow.BrightColor;
            else
                GradeImage.color = CreatureInfoWindow.CurrentWindow.EnabledTextColor;
        }
    }
}
