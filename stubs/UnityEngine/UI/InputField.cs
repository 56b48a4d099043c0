// Stand-in for the engine's UI types: InputField (text entry; typed characters come from Input.inputString).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Editable text. Setting text (clipped to characterLimit) shows it in textComponent and fires
    /// onValueChanged; while focused, characters typed (Input.inputString) are appended, backspace removes one,
    /// and Return (single line) or deselection ends the edit, firing onEndEdit.</summary>
    public class InputField : Selectable, IUpdateSelectedHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, ISubmitHandler, ICanvasElement, ILayoutElement
    {
        internal enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        internal enum InputType { Standard, AutoCorrect, Password }
        internal enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        internal enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        internal delegate char OnValidateInput(string text, int charIndex, char addedChar);
        [Serializable] internal class SubmitEvent : UnityEvent<string> { }
        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] ContentType m_ContentType = ContentType.Standard;
        [SerializeField] InputType m_InputType = InputType.Standard;
        [SerializeField] char m_AsteriskChar = '*';
        [SerializeField] LineType m_LineType = LineType.SingleLine;
        [SerializeField] CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] UnityEvent<string> m_OnValueChanged = new UnityEvent<string>();
        [SerializeField] bool m_ReadOnly;
        [SerializeField] protected string m_Text = string.Empty;
        bool m_Focused;
        int m_CaretPosition;

        protected InputField() { }

        internal OnValidateInput onValidateInput { get; set; }
        internal SubmitEvent onEndEdit { get { EnsureOwnState(); return m_OnEndEdit; } set { EnsureOwnState(); m_OnEndEdit = value; } }
        internal UnityEvent<string> onValueChanged { get { EnsureOwnState(); return m_OnValueChanged; } set { EnsureOwnState(); m_OnValueChanged = value; } }
        internal override void CopyOwnState() { base.CopyOwnState(); m_OnEndEdit = new SubmitEvent(); m_OnValueChanged = new UnityEvent<string>(); m_Focused = false; }
        internal bool wasCanceled { get; private set; }

        public string text { get => m_Text; set => SetText(value, true); }
        void SetText(string value, bool sendCallback)
        {
            value = value ?? "";
            if (m_LineType == LineType.SingleLine) value = value.Replace("\n", "").Replace("\t", "");
            // Unity also runs each character of a set text through onValidateInput or the
            // character validation. This stub only trims the text to characterLimit.
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
            if (m_Text == value) return;
            m_Text = value;
            m_CaretPosition = Mathf.Clamp(m_CaretPosition, 0, m_Text.Length);
            UpdateLabel();
            if (sendCallback) onValueChanged.Invoke(m_Text);
        }

        protected override void OnEnable() { base.OnEnable(); UpdateLabel(); }
        /// <summary>
        /// Unity's InputField deactivates when disabled, which fires onEndEdit. This stub only
        /// clears focus, so no onEndEdit is sent.
        /// </summary>
        protected override void OnDisable() { m_Focused = false; base.OnDisable(); }

        void UpdateLabel()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = m_InputType == InputType.Password || m_ContentType == ContentType.Password || m_ContentType == ContentType.Pin ? new string(m_AsteriskChar, m_Text.Length) : m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        internal void ActivateInputField()
        {
            if (m_TextComponent == null || !IsActive() || !IsInteractable()) return;
            m_Focused = true;
            wasCanceled = false;
            m_CaretPosition = m_Text.Length;
        }
        internal void DeactivateInputField()
        {
            if (!m_Focused) return;
            m_Focused = false;
            onEndEdit.Invoke(m_Text);
        }

        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) ActivateInputField(); }
        public virtual void OnSubmit(BaseEventData eventData) { if (IsActive() && IsInteractable() && !m_Focused) ActivateInputField(); }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }

        /// <summary>While focused: applies the characters typed this frame.</summary>
        public virtual void OnUpdateSelected(BaseEventData eventData)
        {
            if (!m_Focused) return;
            // Typed characters come from Input.inputString, where Unity reads queued keyboard
            // events. So caret keys, selection and clipboard shortcuts have no effect here.
            foreach (char c in Input.inputString)
            {
                if (c == '\b') { if (!m_ReadOnly && m_Text.Length > 0 && m_CaretPosition > 0) { m_CaretPosition--; text = m_Text.Remove(m_CaretPosition, 1); } continue; }
                if (c == '\n' || c == '\r')
                {
                    if (m_LineType == LineType.MultiLineNewline) { Append('\n'); continue; }
                    DeactivateInputField();
                    break;
                }
                if (c == 27) { wasCanceled = true; DeactivateInputField(); break; }
                Append(c);
            }
            eventData.Use();
        }
        protected virtual void Append(char input)
        {
            if (m_ReadOnly || char.IsControl(input) && input != '\n') return;
            if (onValidateInput != null) input = onValidateInput(m_Text, m_CaretPosition, input);
            else if (!Valid(input)) return;
            if (input == 0) return;
            if (m_CharacterLimit > 0 && m_Text.Length >= m_CharacterLimit) return;
            string next = m_Text.Insert(m_CaretPosition, input.ToString());
            m_CaretPosition++;
            text = next;
        }
        bool Valid(char c)
        {
            // Validation follows the content type and ignores m_CharacterValidation. Unlike Unity,
            // Name and EmailAddress accept any character here, and Alphanumeric accepts any
            // Unicode letter or digit rather than only ASCII ones.
            switch (m_ContentType)
            {
                case ContentType.IntegerNumber: return char.IsDigit(c) || (c == '-' && m_CaretPosition == 0 && !m_Text.Contains("-"));
                case ContentType.DecimalNumber: return char.IsDigit(c) || (c == '-' && m_CaretPosition == 0 && !m_Text.Contains("-")) || (c == '.' && !m_Text.Contains("."));
                case ContentType.Alphanumeric: return char.IsLetterOrDigit(c);
                case ContentType.Pin: return char.IsDigit(c);
                default: return true;
            }
        }

        public virtual void Rebuild(CanvasUpdate update) { }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth => 0f;
        public virtual float preferredWidth => m_TextComponent == null ? 0f : m_TextComponent.cachedTextGeneratorForLayout.GetPreferredWidth(m_Text, m_TextComponent.GetGenerationSettings(Vector2.zero));
        public virtual float flexibleWidth => -1f;
        public virtual float minHeight => 0f;
        public virtual float preferredHeight => m_TextComponent == null ? 0f : m_TextComponent.cachedTextGeneratorForLayout.GetPreferredHeight(m_Text, m_TextComponent.GetGenerationSettings(new Vector2(m_TextComponent.rectTransform.rect.size.x, 0f)));
        public virtual float flexibleHeight => -1f;
        public virtual int layoutPriority => 1;
    }
}
