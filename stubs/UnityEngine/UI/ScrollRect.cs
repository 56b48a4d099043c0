// Stand-in for the engine's UI types: ScrollRect.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Scrolls a content rect inside a viewport. normalizedPosition is read from and written to the
    /// content's position relative to the viewport (0 = left / bottom edge, 1 = right / top); wheel and drag move
    /// the content (kept inside the viewport unless Unrestricted); a change of position fires onValueChanged in
    /// LateUpdate and moves the scrollbars. Inertia and elastic easing are not modelled (elastic acts as clamped).</summary>
    [SelectionBase]
    [ExecuteAlways]
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler, ICanvasElement, ILayoutElement, ILayoutGroup
    {
        internal enum MovementType { Unrestricted, Elastic, Clamped }
        internal enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }
        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] float m_Elasticity = 0.1f;
        [SerializeField] bool m_Inertia = true;
        [SerializeField] float m_DecelerationRate = 0.135f;
        [SerializeField] float m_ScrollSensitivity = 1f;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] Scrollbar m_HorizontalScrollbar;
        [SerializeField] Scrollbar m_VerticalScrollbar;
        /// <summary>
        /// These visibility and spacing settings are never read in this stub, so both scrollbars
        /// stay shown and the viewport keeps its size; Unity hides AutoHide scrollbars when the
        /// content fits and, for AutoHideAndExpandViewport, grows the viewport into their space
        /// during layout.
        /// </summary>
        [SerializeField] ScrollbarVisibility m_HorizontalScrollbarVisibility;
        [SerializeField] ScrollbarVisibility m_VerticalScrollbarVisibility;
        [SerializeField] float m_HorizontalScrollbarSpacing;
        [SerializeField] float m_VerticalScrollbarSpacing;
        [SerializeField] UnityEvent<Vector2> m_OnValueChanged = new UnityEvent<Vector2>();

        Vector2 m_PointerStartLocalCursor, m_ContentStartPosition;
        bool m_Dragging;
        Vector2? m_PrevNormalized;
        Vector2 m_Velocity;
        bool m_UpdatingScrollbars;

        protected ScrollRect() { }

        internal UnityEvent<Vector2> onValueChanged
        {
            get { EnsureOwnState(); return m_OnValueChanged; }
            set { EnsureOwnState(); m_OnValueChanged = value; }
        }
        internal override void CopyOwnState() { base.CopyOwnState(); m_OnValueChanged = new UnityEvent<Vector2>(); m_PrevNormalized = null; m_Dragging = false; m_Velocity = Vector2.zero; }

        protected RectTransform viewRect => m_Viewport != null ? m_Viewport : transform as RectTransform;

        // ---- bounds in the viewport's local space ---------------------------------------------------
        Bounds ViewBounds { get { Rect r = viewRect.rect; return new Bounds(r.center, r.size); } }
        Bounds ContentBounds
        {
            get
            {
                if (m_Content == null) return new Bounds();
                var corners = new Vector3[4];
                m_Content.GetWorldCorners(corners);
                var view = viewRect;
                Vector3 min = view.InverseTransformPoint(corners[0]), max = min;
                for (int i = 1; i < 4; i++) { Vector3 p = view.InverseTransformPoint(corners[i]); min = Vector3.Min(min, p); max = Vector3.Max(max, p); }
                var b = new Bounds(); b.SetMinMax(min, max);
                // Content smaller than the view counts as view-sized, placed by the content's pivot.
                Vector3 size = b.size, center = b.center, excess = ViewBounds.size - size;
                Vector2 pivot = m_Content.pivot;
                if (excess.x > 0f) { center.x -= excess.x * (pivot.x - 0.5f); size.x = ViewBounds.size.x; }
                if (excess.y > 0f) { center.y -= excess.y * (pivot.y - 0.5f); size.y = ViewBounds.size.y; }
                return new Bounds(center, size);
            }
        }

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }
        internal float horizontalNormalizedPosition { get => GetNormalized(0); set => SetNormalizedPosition(value, 0); }
        internal float verticalNormalizedPosition { get => GetNormalized(1); set => SetNormalizedPosition(value, 1); }
        void SetHorizontalNormalizedPosition(float value) { if (!m_UpdatingScrollbars) SetNormalizedPosition(value, 0); }
        void SetVerticalNormalizedPosition(float value) { if (!m_UpdatingScrollbars) SetNormalizedPosition(value, 1); }

        float GetNormalized(int axis)
        {
            if (m_Content == null) return 0f;
            Bounds cb = ContentBounds, vb = ViewBounds;
            float hidden = cb.size[axis] - vb.size[axis];
            if (hidden <= 0.0001f) return vb.min[axis] > cb.min[axis] ? 1f : 0f;
            return (vb.min[axis] - cb.min[axis]) / hidden;
        }
        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            Bounds cb = ContentBounds, vb = ViewBounds;
            float hidden = cb.size[axis] - vb.size[axis];
            float targetMin = vb.min[axis] - value * hidden;
            Vector3 local = m_Content.localPosition;
            float newPos = local[axis] + targetMin - cb.min[axis];
            if (Mathf.Abs(local[axis] - newPos) > 0.01f)
            {
                local[axis] = newPos;
                m_Content.localPosition = local;
                m_Velocity[axis] = 0f;
            }
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (m_Content == null) return;
            if (!m_Horizontal) position.x = m_Content.anchoredPosition.x;
            if (!m_Vertical) position.y = m_Content.anchoredPosition.y;
            if (position != m_Content.anchoredPosition) m_Content.anchoredPosition = position;
        }

        /// <summary>How far the content must move (after moving it by delta) to stay covering the view.</summary>
        Vector2 CalculateOffset(Vector2 delta)
        {
            var offset = Vector2.zero;
            if (m_MovementType == MovementType.Unrestricted || m_Content == null) return offset;
            Bounds cb = ContentBounds, vb = ViewBounds;
            Vector2 min = (Vector2)cb.min + delta, max = (Vector2)cb.max + delta;
            for (int axis = 0; axis < 2; axis++)
            {
                if (axis == 0 ? !m_Horizontal : !m_Vertical) continue;
                float maxOffset = vb.max[axis] - max[axis], minOffset = vb.min[axis] - min[axis];
                if (minOffset < -0.001f) offset[axis] = minOffset;
                else if (maxOffset > 0.001f) offset[axis] = maxOffset;
            }
            return offset;
        }


        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || m_Content == null) return;
            Vector2 delta = data.scrollDelta;
            delta.y *= -1f;
            if (m_Vertical && !m_Horizontal) { if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) delta.y = delta.x; delta.x = 0f; }
            if (m_Horizontal && !m_Vertical) { if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x)) delta.x = delta.y; delta.y = 0f; }
            if (data.IsScrolling()) m_Velocity = Vector2.zero;
            // Wheel down (negative y) shows what is below: the content moves up.
            Vector2 position = m_Content.anchoredPosition + delta * m_ScrollSensitivity;
            Vector2 move = position - m_Content.anchoredPosition;
            if (m_MovementType == MovementType.Clamped || m_MovementType == MovementType.Elastic) position += CalculateOffset(move);
            SetContentAnchoredPosition(position);
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Velocity = Vector2.zero;
        }
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            m_PointerStartLocalCursor = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out m_PointerStartLocalCursor);
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }
        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
        }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out Vector2 localCursor)) return;
            Vector2 position = m_ContentStartPosition + (localCursor - m_PointerStartLocalCursor);
            Vector2 move = position - m_Content.anchoredPosition;
            // Only Clamped is held inside the view while dragging here, so Elastic content follows
            // the pointer past the edges with no resistance, and LateUpdate snaps it back in one
            // step once the drag ends; Unity resists such a drag with a rubber-band pull and eases
            // the content back after release.
            if (m_MovementType == MovementType.Clamped) position += CalculateOffset(move);
            SetContentAnchoredPosition(position);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
        }
        protected override void OnDisable()
        {
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
            m_Dragging = false;
            m_Velocity = Vector2.zero;
            base.OnDisable();
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            if (!m_Dragging && m_MovementType != MovementType.Unrestricted)
            {
                Vector2 offset = CalculateOffset(Vector2.zero);
                if (offset != Vector2.zero) SetContentAnchoredPosition(m_Content.anchoredPosition + offset);
            }
            Vector2 now = normalizedPosition;
            // This stub fires only when the normalized position changes, while Unity compares the
            // anchored position and both bounds with the previous frame, so a resize that leaves
            // the normalized position unchanged fires in Unity but not here.
            if (m_PrevNormalized == null || m_PrevNormalized.Value != now)
            {
                bool first = m_PrevNormalized == null;
                m_PrevNormalized = now;
                UpdateScrollbars(now);
                if (!first) onValueChanged.Invoke(now);
            }
        }
        void UpdateScrollbars(Vector2 normalized)
        {
            m_UpdatingScrollbars = true;
            try
            {
                Bounds cb = ContentBounds, vb = ViewBounds;
                if (m_HorizontalScrollbar != null)
                {
                    m_HorizontalScrollbar.size = cb.size.x > 0f ? Mathf.Clamp01(vb.size.x / cb.size.x) : 1f;
                    m_HorizontalScrollbar.value = normalized.x;
                }
                if (m_VerticalScrollbar != null)
                {
                    m_VerticalScrollbar.size = cb.size.y > 0f ? Mathf.Clamp01(vb.size.y / cb.size.y) : 1f;
                    m_VerticalScrollbar.value = normalized.y;
                }
            }
            finally { m_UpdatingScrollbars = false; }
        }

        /// <summary>
        /// The body is empty in this stub, so scrollbars follow the content only in LateUpdate; in
        /// Unity the post-layout rebuild also refreshes the bounds and the scrollbars.
        /// </summary>
        public virtual void Rebuild(CanvasUpdate executing) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth => -1f;
        public virtual float preferredWidth => -1f;
        public virtual float flexibleWidth => -1f;
        public virtual float minHeight => -1f;
        public virtual float preferredHeight => -1f;
        public virtual float flexibleHeight => -1f;
        public virtual int layoutPriority => -1;
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }
}
