/*
 * A MonoBehaviour that feeds its Inspector text into an OverlayModel and drives that model each
 * frame. Start calls Init, which sets up the model on this GameObject and attaches this component,
 * so the component's enabled state gates hovering. Update advances the detail timer only while the
 * tooltip is showing, and it refreshes the corners every frame. The SetText overloads store the
 * text, then push both the position mode and the text to the model.
 */
using UnityEngine;

namespace Legacy
{
    public class OverlayObject : MonoBehaviour
    {
        public OverlayModel model;
        public string text;
        public string detailText;

        public bool hasDetail = true;

        [HideInInspector]
        public float elapsed;
        [HideInInspector]
        public bool detail;

        public OverlayScript.OverlayPos pos = OverlayScript.OverlayPos.DEFAULT;
        public float detailTime = 2f;

        public void Start()
        {
            Init();
        }

        public void Update()
        {
            // Only a model that is showing advances its detail timer.
            if (model.isEnabled)
            {
                model.Update();
            }

            model.PosUpdate();
        }
        /// <summary>
        /// Manage Pos;
        /// </summary>
        public virtual void SetPos()
        {
            model.pos = pos;
        }

        public virtual void SetText()
        {
            SetPos();
            model.SetText(text, detailText);
        }
        public virtual void SetText(string desc,string detail)
        {
            text = desc;
            detailText = detail;
            SetText();
        }
        /// <summary>
        /// Uses desc as the detail text too, so a later detail swap shows the same text. The
        /// model's own detail flag is copied only in Init, so changing hasDetail here does not stop
        /// its timer.
        /// </summary>
        public virtual void SetText(string desc)
        {
            text = desc;
            detailText = desc;
            hasDetail = false;
            SetText();
        }

        /// <summary>
        /// Attaching this component after init lets the model skip enter and hide while this
        /// component is disabled.
        /// </summary>
        public virtual void Init()
        {
            model.OverlayItemInit(gameObject, text, detailText, detailTime,hasDetail);
            model.SetAttatched(this);
            SetPos();
            
        }

        public virtual void Close()
        {
            model.OverlayHide();
        }
    }
}
