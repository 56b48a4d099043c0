// Stand-in for the engine's UI types: Dropdown.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A list of options with one chosen (value). Setting value clamps it to the options, shows the
    /// option in captionText / captionImage and fires onValueChanged. Show() builds the list from the template
    /// (one toggle per option, named "Item i: text"); choosing an item sets value and hides the list.</summary>
    public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            [SerializeField] Sprite m_Image;
            public string text { get => m_Text; set => m_Text = value; }
            internal Sprite image { get => m_Image; set => m_Image = value; }
            internal OptionData() { }
            public OptionData(string text) { this.text = text; }
            internal OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }
        [Serializable]
        internal class OptionDataList
        {
            [SerializeField] List<OptionData> m_Options = new List<OptionData>();
            public List<OptionData> options { get => m_Options; set => m_Options = value; }
        }
        [SerializeField] RectTransform m_Template;
        [SerializeField] Text m_CaptionText;
        [SerializeField] Image m_CaptionImage;
        [SerializeField] Text m_ItemText;
        [SerializeField] Image m_ItemImage;
        [SerializeField] int m_Value;
        [SerializeField] OptionDataList m_Options = new OptionDataList();
        [SerializeField] UnityEvent<int> m_OnValueChanged = new UnityEvent<int>();
        [SerializeField] float m_AlphaFadeSpeed = 0.15f;
        GameObject m_Dropdown;

        protected Dropdown() { }

        public RectTransform template { get => m_Template; set { m_Template = value; RefreshShownValue(); } }
        public Text captionText { get => m_CaptionText; set { m_CaptionText = value; RefreshShownValue(); } }
        public Text itemText { get => m_ItemText; set { m_ItemText = value; RefreshShownValue(); } }
        public List<OptionData> options
        {
            get { EnsureOwnState(); return m_Options.options; }
            set { EnsureOwnState(); m_Options.options = value; RefreshShownValue(); }
        }
        public UnityEvent<int> onValueChanged
        {
            get { EnsureOwnState(); return m_OnValueChanged; }
            set { EnsureOwnState(); m_OnValueChanged = value; }
        }
        internal override void CopyOwnState()
        {
            base.CopyOwnState();
            var copy = new OptionDataList();
            foreach (var o in m_Options.options) copy.options.Add(o == null ? null : new OptionData(o.text, o.image));
            m_Options = copy;
            m_OnValueChanged = new UnityEvent<int>();
            m_Dropdown = null;
        }
        public int value { get => m_Value; set => Set(value); }
        void Set(int value, bool sendCallback = true)
        {
            if (Application.isPlaying && (value == m_Value || options.Count == 0)) return;
            m_Value = Mathf.Clamp(value, 0, options.Count - 1);
            RefreshShownValue();
            if (sendCallback) onValueChanged.Invoke(m_Value);
        }

        protected override void Awake()
        {
            base.Awake();
            if (m_Template != null) m_Template.gameObject.SetActive(false);
        }
        protected override void Start() { base.Start(); RefreshShownValue(); }
        protected override void OnDisable() { ImmediateDestroyDropdownList(); base.OnDisable(); }

        internal void RefreshShownValue()
        {
            var list = m_Options.options;
            OptionData data = list.Count > 0 ? list[Mathf.Clamp(m_Value, 0, list.Count - 1)] : null;
            if (m_CaptionText != null) m_CaptionText.text = data != null && data.text != null ? data.text : "";
            if (m_CaptionImage != null)
            {
                m_CaptionImage.sprite = data?.image;
                m_CaptionImage.enabled = m_CaptionImage.sprite != null;
            }
        }

        public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }

        public virtual void OnPointerClick(PointerEventData eventData) => Show();
        public virtual void OnSubmit(BaseEventData eventData) => Show();
        public virtual void OnCancel(BaseEventData eventData) => Hide();

        /// <summary>Builds the option list from the template: a copy of it, activated, with one copy of the
        /// template's item toggle per option.</summary>
        internal void Show()
        {
            // The list shows at once, with no fade and no full-screen blocker behind it. Unity
            // fades it in at the alpha fade speed and adds a blocker that hides the list on a
            // click outside it.
            if (!IsActive() || !IsInteractable() || m_Dropdown != null || m_Template == null) return;
            var itemToggle = m_Template.GetComponentInChildren<Toggle>(true);
            if (itemToggle == null) { Debug.LogError("The dropdown template is not valid. The template must have a child GameObject with a Toggle component serving as the item.", m_Template); return; }
            // The copy stays under the template's parent with no Canvas of its own. Unity gives
            // the list a Canvas that overrides sorting, so it draws above other UI, and adds a
            // GraphicRaycaster to it.
            var list = (RectTransform)Instantiate(m_Template, m_Template.parent, false);
            list.name = "Dropdown List";
            m_Dropdown = list.gameObject;
            var itemTemplate = FindCounterpart(m_Template, list, itemToggle.transform).GetComponent<Toggle>();
            var templateText = m_ItemText != null ? FindCounterpart(m_Template, list, m_ItemText.transform) : null;
            var templateImage = m_ItemImage != null ? FindCounterpart(m_Template, list, m_ItemImage.transform) : null;
            var parent = itemTemplate.transform.parent;
            var opts = options;
            for (int i = 0; i < opts.Count; i++)
            {
                var item = Instantiate(itemTemplate, parent, false);
                var data = opts[i];
                item.name = "Item " + i + (data.text != null ? ": " + data.text : "");
                item.gameObject.SetActive(true);
                item.isOn = i == value;
                if (templateText != null) { var t = FindCounterpart(itemTemplate.transform, item.transform, templateText)?.GetComponent<Text>(); if (t != null) t.text = data.text ?? ""; }
                if (templateImage != null) { var im = FindCounterpart(itemTemplate.transform, item.transform, templateImage)?.GetComponent<Image>(); if (im != null) { im.sprite = data.image; im.enabled = data.image != null; } }
                int index = i;
                item.onValueChanged.AddListener(on => OnSelectItem(index));
            }
            itemTemplate.gameObject.SetActive(false);
            list.gameObject.SetActive(true);
        }
        /// <summary>The object in a copy that corresponds to one in the original (same path under the root).</summary>
        static Transform FindCounterpart(Transform originalRoot, Transform copyRoot, Transform inOriginal)
        {
            var path = new List<int>();
            for (var t = inOriginal; t != null && t != originalRoot; t = t.parent) path.Insert(0, t.GetSiblingIndex());
            var cur = copyRoot;
            foreach (int i in path) { if (i >= cur.childCount) return null; cur = cur.GetChild(i); }
            return cur;
        }
        void OnSelectItem(int index)
        {
            value = index;
            Hide();
        }
        internal void Hide()
        {
            // The list is destroyed without a fade. Unity fades it out first, destroys it once the
            // fade time has passed, and also removes the blocker.
            if (m_Dropdown == null) return;
            var go = m_Dropdown;
            m_Dropdown = null;
            Destroy(go);
            Select();
        }
        void ImmediateDestroyDropdownList()
        {
            if (m_Dropdown == null) return;
            DestroyImmediate(m_Dropdown);
            m_Dropdown = null;
        }
    }
}
