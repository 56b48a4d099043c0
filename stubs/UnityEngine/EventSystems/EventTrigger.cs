// Stand-in for the engine's events types: EventTrigger, which forwards each received event to its entries.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Unity also defines the values 8, 10 and 12 to 15, and its trigger handles those events; this
    /// stub has neither, so no entry here fires on deselect, update-selected, drag start or end,
    /// potential drag or submit.
    /// </summary>
    public enum EventTriggerType
    {
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6, Scroll = 7,
        Select = 9, Move = 11, Cancel = 16
    }

    public class EventTrigger : MonoBehaviour,
        IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
        IPointerClickHandler, IDragHandler, IDropHandler, IScrollHandler, ISelectHandler, IMoveHandler, ICancelHandler
    {
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public UnityEvent<BaseEventData> callback = new UnityEvent<BaseEventData>();
        }

        List<Entry> m_Delegates;
        int m_StateOwner;

        protected EventTrigger() { m_StateOwner = GetInstanceID(); }

        /// <summary>The entries. An instantiated copy gets entries of its own, with the same events and no listeners.</summary>
        public List<Entry> triggers
        {
            get
            {
                if (m_StateOwner != GetInstanceID())
                {
                    m_StateOwner = GetInstanceID();
                    if (m_Delegates != null)
                    {
                        var copy = new List<Entry>();
                        foreach (var e in m_Delegates) copy.Add(e == null ? null : new Entry { eventID = e.eventID });
                        m_Delegates = copy;
                    }
                }
                return m_Delegates ?? (m_Delegates = new List<Entry>());
            }
            set { m_StateOwner = GetInstanceID(); m_Delegates = value; }
        }

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            // Null entries are skipped here, whereas Unity's loop reads each entry's eventID
            // without a check.
            foreach (var entry in triggers.ToArray())
                if (entry != null && entry.eventID == id) entry.callback?.Invoke(eventData);
        }

        public virtual void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
        public virtual void OnDrag(PointerEventData eventData) => Execute(EventTriggerType.Drag, eventData);
        public virtual void OnDrop(PointerEventData eventData) => Execute(EventTriggerType.Drop, eventData);
        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
        public virtual void OnSelect(BaseEventData eventData) => Execute(EventTriggerType.Select, eventData);
        public virtual void OnScroll(PointerEventData eventData) => Execute(EventTriggerType.Scroll, eventData);
        public virtual void OnMove(AxisEventData eventData) => Execute(EventTriggerType.Move, eventData);
        public virtual void OnCancel(BaseEventData eventData) => Execute(EventTriggerType.Cancel, eventData);
    }
}
