// Stand-in for the engine's UI types: Selectable (interaction state and navigation), its settings, and Button.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    internal struct ColorBlock : IEquatable<ColorBlock>
    {
        internal Color normalColor { get; set; }
        internal Color highlightedColor { get; set; }
        internal Color pressedColor { get; set; }
        internal Color selectedColor { get; set; }
        internal Color disabledColor { get; set; }
        internal float colorMultiplier { get; set; }
        internal float fadeDuration { get; set; }
        internal static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = new Color32(255, 255, 255, 255),
            highlightedColor = new Color32(245, 245, 245, 255),
            pressedColor = new Color32(200, 200, 200, 255),
            selectedColor = new Color32(245, 245, 245, 255),
            disabledColor = new Color32(200, 200, 200, 128),
            colorMultiplier = 1f,
            fadeDuration = 0.1f,
        };
        public bool Equals(ColorBlock o) => normalColor == o.normalColor && highlightedColor == o.highlightedColor && pressedColor == o.pressedColor
            && selectedColor == o.selectedColor && disabledColor == o.disabledColor && colorMultiplier == o.colorMultiplier && fadeDuration == o.fadeDuration;
        public override bool Equals(object obj) => obj is ColorBlock o && Equals(o);
        public override int GetHashCode() => normalColor.GetHashCode() ^ pressedColor.GetHashCode();
        public static bool operator ==(ColorBlock a, ColorBlock b) => a.Equals(b);
        public static bool operator !=(ColorBlock a, ColorBlock b) => !a.Equals(b);
    }

    [Serializable]
    public struct SpriteState : IEquatable<SpriteState>
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        internal Sprite selectedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
        public bool Equals(SpriteState o) => highlightedSprite == o.highlightedSprite && pressedSprite == o.pressedSprite && selectedSprite == o.selectedSprite && disabledSprite == o.disabledSprite;
        public override bool Equals(object obj) => obj is SpriteState o && Equals(o);
        public override int GetHashCode() => 0;
    }

    [Serializable]
    internal struct Navigation : IEquatable<Navigation>
    {
        [Flags] internal enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode { get; set; }
        /// <summary>
        /// This setting is never read in this stub, so navigation stops at the last selectable in a
        /// direction; Unity, with wrapAround set and mode Horizontal or Vertical, wraps to the
        /// farthest selectable on the opposite side.
        /// </summary>
        internal bool wrapAround { get; set; }
        internal Selectable selectOnUp { get; set; }
        internal Selectable selectOnDown { get; set; }
        internal Selectable selectOnLeft { get; set; }
        internal Selectable selectOnRight { get; set; }
        internal static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
        public bool Equals(Navigation o) => mode == o.mode && wrapAround == o.wrapAround && selectOnUp == o.selectOnUp && selectOnDown == o.selectOnDown && selectOnLeft == o.selectOnLeft && selectOnRight == o.selectOnRight;
        public override bool Equals(object obj) => obj is Navigation o && Equals(o);
        public override int GetHashCode() => (int)mode;
    }

    /// <summary>Base of the interactive controls: interactable (also gated by CanvasGroups above), the visual
    /// state (normal, highlighted, pressed, selected, disabled) applied by colour tint or sprite swap, and navigation.</summary>
    [ExecuteAlways]
    [SelectionBase]
    [DisallowMultipleComponent]
    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        /// <summary>
        /// Animation is accepted but does nothing in this stub, because DoStateTransition and
        /// InstantClearState handle only ColorTint and SpriteSwap; Unity sets the matching trigger
        /// on the target's Animator.
        /// </summary>
        internal enum Transition { None, ColorTint, SpriteSwap, Animation }
        protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }

        static readonly List<Selectable> s_Selectables = new List<Selectable>();

        [SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] Transition m_Transition = Transition.ColorTint;
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] SpriteState m_SpriteState;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;

        protected Selectable() { }

        internal static Selectable[] allSelectablesArray { get { s_Selectables.RemoveAll(s => s == null); return s_Selectables.ToArray(); } }

        internal Navigation navigation { get => m_Navigation; set { m_Navigation = value; OnSetProperty(); } }
        internal ColorBlock colors { get => m_Colors; set { m_Colors = value; OnSetProperty(); } }
        public SpriteState spriteState { get => m_SpriteState; set { m_SpriteState = value; OnSetProperty(); } }
        internal override void CopyOwnState()
        {
            base.CopyOwnState();
            isPointerInside = false; isPointerDown = false; hasSelection = false;
        }
        internal Graphic targetGraphic { get => m_TargetGraphic; set { m_TargetGraphic = value; OnSetProperty(); } }
        public bool interactable
        {
            get => m_Interactable;
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                if (!m_Interactable && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                    EventSystem.current.SetSelectedGameObject(null);
                OnSetProperty();
            }
        }
        public Image image { get => m_TargetGraphic as Image; set => targetGraphic = value; }

        protected bool isPointerInside { get; set; }
        protected bool isPointerDown { get; set; }
        protected bool hasSelection { get; set; }

        /// <summary>Interactable and not inside a CanvasGroup that blocks interaction.</summary>
        public virtual bool IsInteractable() => m_Interactable && CanvasGroup.AllowsInteraction(gameObject);

        protected override void Awake()
        {
            base.Awake();
            if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
        }
        protected override void OnEnable()
        {
            base.OnEnable();
            s_Selectables.Add(this);
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject) hasSelection = true;
            isPointerDown = false;
            DoStateTransition(currentSelectionState, true);
        }
        protected override void OnDisable()
        {
            s_Selectables.Remove(this);
            InstantClearState();
            base.OnDisable();
        }
        protected override void OnCanvasGroupChanged() => OnSetProperty();
        protected override void OnDidApplyAnimationProperties() => OnSetProperty();
        /// <summary>
        /// Transitions here are always instant, while Unity applies property and CanvasGroup
        /// changes instantly only outside play mode and fades them over fadeDuration while playing.
        /// </summary>
        void OnSetProperty() { if (isActiveAndEnabled) DoStateTransition(currentSelectionState, true); }

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable()) return SelectionState.Disabled;
                if (isPointerDown) return SelectionState.Pressed;
                if (hasSelection) return SelectionState.Selected;
                if (isPointerInside) return SelectionState.Highlighted;
                return SelectionState.Normal;
            }
        }
        protected virtual void InstantClearState()
        {
            isPointerInside = false; isPointerDown = false; hasSelection = false;
            switch (m_Transition)
            {
                case Transition.ColorTint: StartColorTween(Color.white, true); break;
                case Transition.SpriteSwap: DoSpriteSwap(null); break;
            }
        }
        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            if (!isActiveAndEnabled) return;
            Color tint; Sprite sprite;
            switch (state)
            {
                case SelectionState.Highlighted: tint = m_Colors.highlightedColor; sprite = m_SpriteState.highlightedSprite; break;
                case SelectionState.Pressed: tint = m_Colors.pressedColor; sprite = m_SpriteState.pressedSprite; break;
                case SelectionState.Selected: tint = m_Colors.selectedColor; sprite = m_SpriteState.selectedSprite; break;
                case SelectionState.Disabled: tint = m_Colors.disabledColor; sprite = m_SpriteState.disabledSprite; break;
                default: tint = m_Colors.normalColor; sprite = null; break;
            }
            switch (m_Transition)
            {
                case Transition.ColorTint: StartColorTween(tint * m_Colors.colorMultiplier, instant); break;
                case Transition.SpriteSwap: DoSpriteSwap(sprite); break;
            }
        }
        void StartColorTween(Color target, bool instant)
        {
            if (m_TargetGraphic == null) return;
            m_TargetGraphic.CrossFadeColor(target, instant ? 0f : m_Colors.fadeDuration, true, true);
        }
        void DoSpriteSwap(Sprite newSprite) { if (image != null) image.overrideSprite = newSprite; }
        void EvaluateAndTransitionToSelectionState() { if (IsActive() && IsInteractable()) DoStateTransition(currentSelectionState, false); }


        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            isPointerDown = true;
            EvaluateAndTransitionToSelectionState();
        }
        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            isPointerDown = false;
            EvaluateAndTransitionToSelectionState();
        }
        public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; EvaluateAndTransitionToSelectionState(); }
        public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; EvaluateAndTransitionToSelectionState(); }
        public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; EvaluateAndTransitionToSelectionState(); }
        public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; EvaluateAndTransitionToSelectionState(); }
        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable next = null;
            switch (eventData.moveDir)
            {
                case EventSystems.MoveDirection.Right: next = FindSelectableOnRight(); break;
                case EventSystems.MoveDirection.Up: next = FindSelectableOnUp(); break;
                case EventSystems.MoveDirection.Left: next = FindSelectableOnLeft(); break;
                case EventSystems.MoveDirection.Down: next = FindSelectableOnDown(); break;
            }
            if (next != null && next.IsActive()) { eventData.selectedObject = next.gameObject; eventData.Use(); }
        }

        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual Selectable FindSelectableOnLeft() => Find(Navigation.Mode.Horizontal, m_Navigation.selectOnLeft, Vector3.left);
        public virtual Selectable FindSelectableOnRight() => Find(Navigation.Mode.Horizontal, m_Navigation.selectOnRight, Vector3.right);
        public virtual Selectable FindSelectableOnUp() => Find(Navigation.Mode.Vertical, m_Navigation.selectOnUp, Vector3.up);
        public virtual Selectable FindSelectableOnDown() => Find(Navigation.Mode.Vertical, m_Navigation.selectOnDown, Vector3.down);
        Selectable Find(Navigation.Mode axis, Selectable explicitTarget, Vector3 dir)
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit) return explicitTarget;
            if ((m_Navigation.mode & axis) != 0) return FindSelectable(transform.rotation * dir);
            return null;
        }

        /// <summary>The nearest other navigable selectable in a world direction (centres compared).</summary>
        internal Selectable FindSelectable(Vector3 dir)
        {
            dir = dir.normalized;
            // Unity starts from the point where dir leaves this selectable's rect rather than from
            // its centre, which can change which neighbour scores best.
            Vector3 from = Center(this);
            float best = float.NegativeInfinity;
            Selectable bestPick = null;
            foreach (var sel in allSelectablesArray)
            {
                if (sel == this || !sel.IsInteractable() || !sel.IsActive() || sel.navigation.mode == Navigation.Mode.None) continue;
                Vector3 v = Center(sel) - from;
                float dot = Vector3.Dot(dir, v);
                if (dot <= 0f) continue;
                float score = dot / v.sqrMagnitude;
                if (score > best) { best = score; bestPick = sel; }
            }
            return bestPick;
        }
        static Vector3 Center(Selectable s)
        {
            if (s.transform is RectTransform rt) { Rect r = rt.rect; return rt.TransformPoint(new Vector3(r.center.x, r.center.y, 0f)); }
            return s.transform.position;
        }
    }

    /// <summary>Invokes onClick when clicked (left button) or submitted while active and interactable.</summary>
    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [SerializeField] UnityEvent m_OnClick = new UnityEvent();

        protected Button() { }

        public UnityEvent onClick
        {
            get { EnsureOwnState(); return m_OnClick; }
            set { EnsureOwnState(); m_OnClick = value; }
        }

        internal override void CopyOwnState() { base.CopyOwnState(); m_OnClick = new UnityEvent(); }

        void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }
        public virtual void OnSubmit(BaseEventData eventData)
        {
            Press();
            if (!IsActive() || !IsInteractable()) return;
            DoStateTransition(SelectionState.Pressed, false);
            StartCoroutine(FinishSubmit());
        }
        System.Collections.IEnumerator FinishSubmit()
        {
            float fade = colors.fadeDuration, elapsed = 0f;
            while (elapsed < fade) { elapsed += Time.unscaledDeltaTime; yield return null; }
            DoStateTransition(currentSelectionState, false);
        }
    }
}
