// Stand-in for the engine's UI types: Toggle.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>An on/off switch: a click or submit flips isOn; a change fires onValueChanged and shows or
    /// hides the check graphic.</summary>
    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler, ICanvasElement
    {
        internal enum ToggleTransition { None, Fade }
        internal ToggleTransition toggleTransition = ToggleTransition.Fade;
        internal Graphic graphic;
        [SerializeField] UnityEvent<bool> m_OnValueChanged = new UnityEvent<bool>();
        [SerializeField] bool m_IsOn;

        protected Toggle() { }

        public UnityEvent<bool> onValueChanged
        {
            get { EnsureOwnState(); return m_OnValueChanged; }
            set { EnsureOwnState(); m_OnValueChanged = value; }
        }
        internal override void CopyOwnState() { base.CopyOwnState(); m_OnValueChanged = new UnityEvent<bool>(); }

        public bool isOn { get => m_IsOn; set => Set(value, true); }

        protected override void OnEnable()
        {
            base.OnEnable();
            PlayEffect(true);
        }
        protected override void OnDidApplyAnimationProperties()
        {
            if (graphic != null)
            {
                bool oldValue = !Mathf.Approximately(graphic.canvasRenderer.GetColor().a, 0f);
                if (m_IsOn != oldValue) { m_IsOn = oldValue; Set(!oldValue, true); }
            }
            base.OnDidApplyAnimationProperties();
        }

        void Set(bool value, bool sendCallback)
        {
            // No ToggleGroup is consulted here; in Unity, a toggle in a group that disallows
            // all-off cannot be switched off, and turning one on turns the group's others off.
            if (m_IsOn == value) return;
            m_IsOn = value;
            PlayEffect(toggleTransition == ToggleTransition.None);
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        void PlayEffect(bool instant)
        {
            if (graphic == null) return;
            graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, instant ? 0f : 0.1f, true);
        }

        void InternalToggle()
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            InternalToggle();
        }
        public virtual void OnSubmit(BaseEventData eventData) => InternalToggle();

        public virtual void Rebuild(CanvasUpdate executing) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
    }
}
