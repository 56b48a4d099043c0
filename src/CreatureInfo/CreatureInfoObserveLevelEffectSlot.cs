/*
 * Shows one observation level effect row and colours it by state using the current creature info
 * window's palette. Enabled rows get bright grade text with an outline, while disabled rows use
 * the window's plain text colour with both outlines off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CreatureInfo
{
    public class CreatureInfoObserveLevelEffectSlot : MonoBehaviour
    {
        public void SetText(string desc)
        {
            this.InnerText.text = desc;
        }

        public void SetState(bool isEnabled)
        {
            if (isEnabled)
            {
                this.GradeOutline.enabled = true;
                this.GradeText.color = CreatureInfoWindow.CurrentWindow.BrightColor;
                // Outside unlimit mode the description is highlighted as well; in unlimit mode
                // only the grade is, and the description keeps the plain enabled colour with no
                // outline.
                if (GlobalGameManager.instance.gameMode != GameMode.UNLIMIT_MODE)
                {
                    this.InnerText.color = CreatureInfoWindow.CurrentWindow.BrightColor;
                    this.InnerOutline.enabled = true;
                }
                else
                {
                    this.InnerText.color = CreatureInfoWindow.CurrentWindow.EnabledTextColor;
                    this.InnerOutline.enabled = false;
                }
            }
            else
            {
                this.GradeText.color = (this.InnerText.color = CreatureInfoWindow.CurrentWindow.EnabledTextColor);
                this.InnerOutline.enabled = (this.GradeOutline.enabled = false);
            }
        }

        public Text GradeText;

        public Text InnerText;

        public Outline GradeOutline;

        public Outline InnerOutline;
    }
}
