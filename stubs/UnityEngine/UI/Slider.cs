// Stand-in for the engine's UI types: Slider and Scrollbar.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A value between minValue and maxValue (rounded when wholeNumbers); a change fires onValueChanged
    /// and moves the fill and handle anchors.</summary>
    public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler, ICanvasElement
    {
        internal enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [SerializeField] RectTransform m_FillRect;
        [SerializeField] RectTransform m_HandleRect;
        [SerializeField] Direction m_Direction = Direction.LeftToRight;
        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        [SerializeField] UnityEvent<float> m_OnValueChanged = new UnityEvent<float>();

        protected Slider() { }

        public RectTransform handleRect { get => m_HandleRect; set { m_HandleRect = value; UpdateVisuals(); } }
        internal Direction direction { get => m_Direction; set { m_Direction = value; UpdateVisuals(); } }
        internal float minValue { get => m_MinValue; set { if (m_MinValue == value) return; m_MinValue = value; Set(m_Value); UpdateVisuals(); } }
        public float maxValue { get => m_MaxValue; set { if (m_MaxValue == value) return; m_MaxValue = value; Set(m_Value); UpdateVisuals(); } }
        internal bool wholeNumbers { get => m_WholeNumbers; set { if (m_WholeNumbers == value) return; m_WholeNumbers = value; Set(m_Value); UpdateVisuals(); } }
        public virtual float value { get => wholeNumbers ? Mathf.Round(m_Value) : m_Value; set => Set(value); }
        internal float normalizedValue
        {
            get => Mathf.Approximately(minValue, maxValue) ? 0f : Mathf.InverseLerp(minValue, maxValue, value);
            set => this.value = Mathf.Lerp(minValue, maxValue, value);
        }
        public UnityEvent<float> onValueChanged
        {
            get { EnsureOwnState(); return m_OnValueChanged; }
            set { EnsureOwnState(); m_OnValueChanged = value; }
        }
        internal override void CopyOwnState() { base.CopyOwnState(); m_OnValueChanged = new UnityEvent<float>(); }

        protected virtual void Set(float input, bool sendCallback = true)
        {
            float newValue = ClampValue(input);
            if (m_Value == newValue) return;
            m_Value = newValue;
            UpdateVisuals();
            if (sendCallback) onValueChanged.Invoke(newValue);
        }
        float ClampValue(float input)
        {
            float v = Mathf.Clamp(input, minValue, maxValue);
            return wholeNumbers ? Mathf.Round(v) : v;
        }

        int Axis => m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft ? 0 : 1;
        bool Reverse => m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom;

        protected override void OnEnable() { base.OnEnable(); Set(m_Value, false); UpdateVisuals(); }
        protected override void OnRectTransformDimensionsChange() { base.OnRectTransformDimensionsChange(); if (IsActive()) UpdateVisuals(); }

        void UpdateVisuals()
        {
            float n = normalizedValue;
            if (m_FillRect != null)
            {
                Vector2 amin = Vector2.zero, amax = Vector2.one;
                var img = m_FillRect.GetComponent<Image>();
                if (img != null && img.type == Image.Type.Filled) img.fillAmount = n;
                else if (Reverse) amin[Axis] = 1f - n; else amax[Axis] = n;
                m_FillRect.anchorMin = amin; m_FillRect.anchorMax = amax;
            }
            if (m_HandleRect != null)
            {
                Vector2 amin = Vector2.zero, amax = Vector2.one;
                amin[Axis] = amax[Axis] = Reverse ? 1f - n : n;
                m_HandleRect.anchorMin = amin; m_HandleRect.anchorMax = amax;
            }
        }

        bool MayDrag(PointerEventData e) => IsActive() && IsInteractable() && e.button == PointerEventData.InputButton.Left;
        void UpdateDrag(PointerEventData eventData, Camera cam)
        {
            RectTransform clickRect = m_HandleRect != null ? m_HandleRect.parent as RectTransform : m_FillRect != null ? m_FillRect.parent as RectTransform : null;
            if (clickRect == null || clickRect.rect.size[Axis] <= 0f) return;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(clickRect, eventData.position, cam, out Vector2 local)) return;
            local -= clickRect.rect.position;
            float v = Mathf.Clamp01(local[Axis] / clickRect.rect.size[Axis]);
            normalizedValue = Reverse ? 1f - v : v;
        }
        public override void OnPointerDown(PointerEventData eventData)
        {
            if (!MayDrag(eventData)) return;
            base.OnPointerDown(eventData);
            // A press always jumps the value to the pointer, even when it lands on the handle;
            // Unity's Slider instead stores the pointer's offset inside the handle in that case,
            // so grabbing the handle leaves the value where it was.
            UpdateDrag(eventData, eventData.pressEventCamera);
        }
        public virtual void OnDrag(PointerEventData eventData) { if (MayDrag(eventData)) UpdateDrag(eventData, eventData.pressEventCamera); }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => eventData.useDragThreshold = false;
        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) { base.OnMove(eventData); return; }
            float step = wholeNumbers ? 1f : (maxValue - minValue) * 0.1f;
            bool horizontal = Axis == 0;
            switch (eventData.moveDir)
            {
                case EventSystems.MoveDirection.Left: if (horizontal && FindSelectableOnLeft() == null) Set(Reverse ? value + step : value - step); else base.OnMove(eventData); break;
                case EventSystems.MoveDirection.Right: if (horizontal && FindSelectableOnRight() == null) Set(Reverse ? value - step : value + step); else base.OnMove(eventData); break;
                case EventSystems.MoveDirection.Up: if (!horizontal && FindSelectableOnUp() == null) Set(Reverse ? value - step : value + step); else base.OnMove(eventData); break;
                case EventSystems.MoveDirection.Down: if (!horizontal && FindSelectableOnDown() == null) Set(Reverse ? value + step : value - step); else base.OnMove(eventData); break;
            }
        }

        /// <summary>
        /// Rebuild does nothing here, while Unity's Slider invokes onValueChanged during the
        /// prelayout pass in the editor.
        /// </summary>
        public virtual void Rebuild(CanvasUpdate executing) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
    }

    /// <summary>A scroll position 0..1 (stepped when numberOfSteps > 1) with a handle of a given size.</summary>
    public class Scrollbar : Selectable, IBeginDragHandler, IDragHandler, IInitializePotentialDragHandler, ICanvasElement
    {
        internal enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [SerializeField] RectTransform m_HandleRect;
        [SerializeField] Direction m_Direction = Direction.LeftToRight;
        [SerializeField] float m_Value;
        [SerializeField] float m_Size = 0.2f;
        [SerializeField] int m_NumberOfSteps;
        [SerializeField] UnityEvent<float> m_OnValueChanged = new UnityEvent<float>();
        Vector2 m_Offset;

        protected Scrollbar() { }

        internal Direction direction { get => m_Direction; set { m_Direction = value; UpdateVisuals(); } }
        public float value
        {
            get
            {
                float v = m_Value;
                if (m_NumberOfSteps > 1) v = Mathf.Round(v * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1);
                return v;
            }
            set => Set(value);
        }
        public float size { get => m_Size; set { m_Size = Mathf.Clamp01(value); UpdateVisuals(); } }
        public UnityEvent<float> onValueChanged
        {
            get { EnsureOwnState(); return m_OnValueChanged; }
            set { EnsureOwnState(); m_OnValueChanged = value; }
        }
        internal override void CopyOwnState() { base.CopyOwnState(); m_OnValueChanged = new UnityEvent<float>(); }

        void Set(float input, bool sendCallback = true)
        {
            float current = m_Value;
            m_Value = Mathf.Clamp01(input);
            if (current == value) return;
            UpdateVisuals();
            if (sendCallback) onValueChanged.Invoke(value);
        }
        int Axis => m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft ? 0 : 1;
        bool Reverse => m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom;

        protected override void OnEnable() { base.OnEnable(); Set(m_Value, false); UpdateVisuals(); }

        void UpdateVisuals()
        {
            if (m_HandleRect == null) return;
            Vector2 amin = Vector2.zero, amax = Vector2.one;
            float movement = Mathf.Clamp01(value) * (1f - size);
            if (Reverse) { amin[Axis] = 1f - movement - size; amax[Axis] = 1f - movement; }
            else { amin[Axis] = movement; amax[Axis] = movement + size; }
            m_HandleRect.anchorMin = amin; m_HandleRect.anchorMax = amax;
        }

        bool MayDrag(PointerEventData e) => IsActive() && IsInteractable() && e.button == PointerEventData.InputButton.Left;
        RectTransform ContainerRect => m_HandleRect != null ? m_HandleRect.parent as RectTransform : null;
        void UpdateDrag(PointerEventData eventData)
        {
            var container = ContainerRect;
            if (container == null) return;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(container, eventData.position, eventData.pressEventCamera, out Vector2 local)) return;
            Vector2 handleCorner = local - m_Offset - container.rect.position - (m_HandleRect.rect.size - m_HandleRect.sizeDelta) * 0.5f;
            float length = container.rect.size[Axis] * (1f - size);
            if (length <= 0f) return;
            float v = Mathf.Clamp01(handleCorner[Axis] / length);
            Set(Reverse ? 1f - v : v);
        }
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!MayDrag(eventData) || ContainerRect == null) return;
            m_Offset = Vector2.zero;
            if (RectTransformUtility.RectangleContainsScreenPoint(m_HandleRect, eventData.position, eventData.enterEventCamera)
                && RectTransformUtility.ScreenPointToLocalPointInRectangle(m_HandleRect, eventData.position, eventData.pressEventCamera, out Vector2 local))
                m_Offset = local - m_HandleRect.rect.center;
        }
        public virtual void OnDrag(PointerEventData eventData) { if (MayDrag(eventData) && ContainerRect != null) UpdateDrag(eventData); }
        public override void OnPointerDown(PointerEventData eventData)
        {
            if (!MayDrag(eventData)) return;
            base.OnPointerDown(eventData);
            if (m_HandleRect != null && !RectTransformUtility.RectangleContainsScreenPoint(m_HandleRect, eventData.position, eventData.enterEventCamera))
            {
                m_Offset = Vector2.zero;
                // A press outside the handle jumps the value straight to the pointer here; Unity's
                // Scrollbar instead starts a repeat that steps the value by size toward the
                // pointer each frame while the button is held.
                UpdateDrag(eventData);
            }
        }
        /// <summary>
        /// This stub has no OnMove override, unlike Unity's Scrollbar, so arrow-key navigation only
        /// moves selection and never changes value.
        /// </summary>
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => eventData.useDragThreshold = false;

        /// <summary>
        /// Empty here, while Unity's Scrollbar invokes onValueChanged during the prelayout pass in
        /// the editor.
        /// </summary>
        public virtual void Rebuild(CanvasUpdate executing) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
    }
}
