/*
 * Shows one care-note slot whose text scrolls inside its own area and whose title is numbered from
 * its place in the window's caretaking list. SetData decides once whether the text overflows and,
 * if it does, narrows the text area and shows the arrows. After that, Update shows or hides each
 * arrow from the scroll position every frame. OnScroll uses the same position test to choose
 * between the slot's own ScrollRect and the outer caretaking list. A slot unlocks only after
 * PrevSlot is opened, and purchase requests go through CreatureInfoWindow.CurrentWindow.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CreatureInfo
{
    public class CreatureInfoCaretakingSlot : CreatureInfoController, IScrollMessageReciever
    {
        public Text Title;
        public Text CaretakingSection;
        public CreatureInfoOpenArea Open;
        /// <summary>
        /// Margin in scroll units within which the text counts as being at its top or bottom edge.
        /// </summary>
        private const float spacing = 10f;
        private bool _arrowActivated = true;

        private const int fitterFont = 30;
        /// <summary>
        /// Text-area width used when the arrows are shown; big is the width used when the text
        /// fits.
        /// </summary>
        private const float small = 758f;
        private const float big = 827f;

        public RectTransform RectTransform
        {
            get
            {
                return GetComponent<RectTransform>();
            }
        }
        public ContentSizeFitter fitter
        {
            get
            {
                return CaretakingSection.GetComponent<ContentSizeFitter>();
            }
        }
        public RectTransform TextRect
        {
            get
            {
                return CaretakingSection.GetComponent<RectTransform>();
            }
        }
        public RectTransform listParent;
        private RectTransform TextParent
        {
            get
            {
                return scrollExchanger.GetComponent<RectTransform>();
            }
        }

        public GameObject ArrowRoot;
        public GameObject Arrow_Up;
        public GameObject Arrow_Down;
        public ScrollExchanger scrollExchanger;


        private bool _isActivated
        {
            get
            {
                return gameObject.activeInHierarchy;
            }
        }
        private int _index = -1;

        public CreatureInfoCaretakingSlot PrevSlot;

        void Awake()
        {
            // Registers this slot with the exchanger as its IScrollMessageReciever before the
            // exchanger's init runs.
            scrollExchanger.messageReceiver = this;
            scrollExchanger.MessageRecieveInit();
            Cost = Open.CostText;
        }
        void Start()
        {
           
        }

        public override bool IsOpenable()
        {
            // A slot with no predecessor is always openable; otherwise it opens only after
            // PrevSlot is opened, so slots unlock in chain order.
            return !(PrevSlot != null) || PrevSlot.IsOpened();
        }

        void Update()
        {
            if (_arrowActivated)
            {
                // rate is how far the text has scrolled up, and completeRate is the furthest it
                // can go: text height minus viewport height. For example, with text 900 and list
                // 600, completeRate is 300. Then rate 5 hides the up arrow, and rate 295 (at least
                // 290) hides the down arrow.
                float rate = TextRect.anchoredPosition.y;
                float completeRate = TextRect.sizeDelta.y - listParent.sizeDelta.y;
                if (rate <= spacing)
                {
                    // The state is checked before SetActive so the object is not toggled again on
                    // every frame.
                    if (Arrow_Up.activeInHierarchy)
                        Arrow_Up.gameObject.SetActive(false);
                }
                else
                {
                    if (!Arrow_Up.activeInHierarchy)
                        Arrow_Up.gameObject.SetActive(true);
                }
                if (rate >= completeRate - spacing)
                {
                    if (Arrow_Down.activeInHierarchy)
                        Arrow_Down.gameObject.SetActive(false);

                }
                else
                {
                    if (!Arrow_Down.activeInHierarchy)
                        Arrow_Down.gameObject.SetActive(true);
                }
            }
        }
        public void SetData(string desc)
        {
            // Resets to the wide layout with the arrows off, so preferredHeight below is measured
            // at the wide width.
            TextParent.sizeDelta = new Vector2(big, TextParent.sizeDelta.y);
            Arrow_Up.SetActive(false);
            Arrow_Down.SetActive(false);
            ArrowRoot.SetActive(false);
            _arrowActivated = false;
            CaretakingSection.text = desc;
            CaretakingSection.resizeTextForBestFit = false;
            // Best fit is turned off and the font fixed at 30, so the height test measures the
            // text at one known size.
            CaretakingSection.fontSize = fitterFont;
            // Uses >=, so text that exactly fills the area also switches to the narrow width and
            // turns on the arrows and scrolling.
            if (CaretakingSection.preferredHeight >= TextParent.sizeDelta.y)
            {
                TextParent.sizeDelta = new Vector2(small, TextParent.sizeDelta.y);
                ArrowRoot.SetActive(true);
                _arrowActivated = true;
            }
        }
        public override void Initialize(CreatureModel creature)
        {
            base.Initialize(creature);
            Open.Init(this);
            SetTitleText();

        }

        public override void Initialize()
        {
            base.Initialize();
            Open.Init(this);
            SetTitleText();
        }
        /// <summary>
        /// Only marks the slot opened; any cost is handled elsewhere.
        /// </summary>
        public override void OnPurchase()
        {
            _isOpened = true;
        }
        public override bool OnClick()
        {
            // While the predecessor is locked, the click fails without asking the window to
            // purchase.
            if (PrevSlot != null && !PrevSlot.IsOpened())
            {
                return false;
            }

            return CreatureInfoWindow.CurrentWindow.OnTryPurchase(this);
        }
        public void OnScroll(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // With the arrows off, every wheel event goes to the outer list. With them on,
            // scrolling up at the top or down at the bottom passes to the list, and anything else
            // scrolls the text itself. A scrollDelta.y of 0 is handled as a downward scroll.
            if (_arrowActivated)
            {
                float rate = TextRect.anchoredPosition.y;
                float completeRate = TextRect.sizeDelta.y - listParent.sizeDelta.y;
                if (eventData.scrollDelta.y > 0)
                {
                    if (rate <= spacing)
                    {
                        CreatureInfoWindow.CurrentWindow.caretakingRoot.scroll.OnScroll(eventData);
                        return;
                    }
                }
                else
                {
                    if (rate >= completeRate - spacing)
                    {
                        CreatureInfoWindow.CurrentWindow.caretakingRoot.scroll.OnScroll(eventData);
                        return;
                    }
                }
            }
            else
            {
                CreatureInfoWindow.CurrentWindow.caretakingRoot.scroll.OnScroll(eventData);
                return;
            }
            scrollExchanger.GetComponent<ScrollRect>().OnScroll(eventData);

        }
        public void OnSetText(Text text)
        {
            // Changes the passed Text itself by adding the 1-based number, so calling this twice
            // on the same Text adds the number twice.
            _index = CreatureInfoWindow.CurrentWindow.caretakingRoot.GetIndex(this);

            text.text = text.text + " " + (_index + 1);
            Title.text = text.text;
            Open.SetAreaText(text.text);
        }
        public void SetTitleText()
        {
            _index = CreatureInfoWindow.CurrentWindow.caretakingRoot.GetIndex(this);
            // The index is 0-based, so the first slot shows as 1.
            Title.text = LocalizeTextDataModel.instance.GetText("CreatureInfo_CareTakingSlot") + " " + (_index + 1);
        }
    }
}
