/*
 * Drives the clickable unlock area that covers a locked creature info section. Init binds it to a
 * controller, hides it once the controller reports the section opened, and sets the cost tooltip
 * from the controller's observe cost. Hover enter and exit swap the cube sprite and colours from
 * the current window. A click asks the controller to purchase, then plays the Open or Fail trigger
 * and a sound.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CreatureInfo
{
    public class CreatureInfoOpenArea : MonoBehaviour
    {
        private GameObject ActiveControl
        {
            get
            {
                return base.gameObject;
            }
        }

        /// <summary>
        /// Unscaled time keeps the animations running even when the game's time scale is zero.
        /// </summary>
        private void Start()
        {
            this.AnimCTRL.updateMode = AnimatorUpdateMode.UnscaledTime;
        }

        private void Update()
        {
        }

        public void Init(CreatureInfoController controller)
        {
            this._ctrl = controller;
            // An already opened section hides this area and leaves it non-interactive; otherwise
            // the idle look is applied.
            bool flag = this.CheckEnabled();
            this._isEnabled = !flag;
            this.ActiveControl.SetActive(!flag);
            if (!this.CostTooltip)
            {
                this.CostTooltip = base.GetComponent<TooltipMouseOver>();
            }
            // The original tooltip ID is kept so that a hover which swapped in the blocked-message
            // ID can restore it.
            this._originTooltipID = this.CostTooltip.ID;
            string text = LocalizeTextDataModel.instance.GetText(this.CostTooltip.ID);
            // The localized text is a format string whose first placeholder receives the observe
            // cost for this controller's area.
            this.CostTooltip.SetDynamicTooltip(string.Format(text, this._ctrl.ObserveInfo.GetObserveCost(controller.AreaName)));
            if (!flag)
            {
                this.OnOverlayExit();
            }
        }

        public void OnOverlayEnter()
        {
            if (this._isEnabled)
            {
                this.CubeImage.color = Color.white;
                this.CubeImage.sprite = CreatureInfoWindow.CurrentWindow.EnabledCubeImage;
                this.CostText.color = CreatureInfoWindow.CurrentWindow.RedColor;
                this.AreaText.color = Color.white;
                // When the controller is not openable and this area uses unique blocked text, the
                // label and tooltip switch to the need-previous-management message instead of the
                // cost.
                if (!this._ctrl.IsOpenable() && this.UniqueBlockedText)
                {
                    this.AreaText.text = LocalizeTextDataModel.instance.GetText("CreatureInfo_PrevNeed");
                    this.CostTooltip.viewDefaultDesc = true;
                    this.CostTooltip.ID = "Tooltip_CreatureInfo@NeedPreviousManagement";
                }
                else
                {
                    this.CostTooltip.ID = this._originTooltipID;
                    this.CostTooltip.viewDefaultDesc = false;
                    string text = LocalizeTextDataModel.instance.GetText(this.CostTooltip.ID);
                    if (this._ctrl.ObserveInfo != null)
                    {
                        this.CostTooltip.SetDynamicTooltip(string.Format(text, this._ctrl.ObserveInfo.GetObserveCost(this._ctrl.AreaName)));
                    }
                }
            }
        }

        public void OnOverlayExit()
        {
            this.CubeImage.color = this.originalColor;
            this.CubeImage.sprite = CreatureInfoWindow.CurrentWindow.DisabledCubeImage;
            this.CostText.color = Color.black;
            this.AreaText.color = this.originalColor;
            if (this.UniqueBlockedText)
            {
                this.AreaText.text = this._originalText;
            }
        }

        public void OnClick()
        {
            // Clicks on an already opened section are ignored.
            if (this.CheckEnabled())
            {
                return;
            }
            if (this._ctrl.OnClick())
            {
                this.AnimTriggerSet("Open");
                // Clearing _isEnabled stops hover highlighting on this area from then on.
                this._isEnabled = false;
                CreatureInfoWindow.CurrentWindow.audioClipPlayer.OnPlayInList(7);
                OverlayManager.Instance.ClearOverlay();
            }
            else
            {
                this.AnimTriggerSet("Fail");
                CreatureInfoWindow.CurrentWindow.audioClipPlayer.OnPlayInList(0);
            }
        }

        /// <summary>
        /// Resets the animator to its default trigger each time the area is activated.
        /// </summary>
        private void OnEnable()
        {
            this.AnimTriggerSet("Default");
        }

        public bool CheckEnabled()
        {
            return this._ctrl.IsOpened();
        }

        public void AnimTriggerSet(string trigger)
        {
            if (this.AnimCTRL != null)
            {
                this.AnimCTRL.SetTrigger(trigger);
            }
        }

        public void SetActive(bool state)
        {
            this.ActiveControl.gameObject.SetActive(state);
        }

        /// <summary>
        /// Stores the label that OnOverlayExit restores after a blocked message; it does not change
        /// the shown text itself.
        /// </summary>
        public void SetAreaText(string text)
        {
            this._originalText = text;
        }

        public TooltipMouseOver CostTooltip;

        public Image CubeImage;

        public Text CostText;

        public Text AreaText;

        private CreatureInfoController _ctrl;

        public Animator AnimCTRL;

        /// <summary>
        /// True while the area can be purchased; only then does hovering highlight it.
        /// </summary>
        private bool _isEnabled;

        public bool UniqueBlockedText;

        private bool _textInit;

        public string BlockedText = string.Empty;

        private string _originalText = string.Empty;

        public Color originalColor;

        private string _originTooltipID;
    }
}
