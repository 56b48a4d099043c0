// Stand-in for the engine's events types: EventSystem, raycasters and the input module base.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    /// <summary>Keeps the selected object and raycasts the pointer. EventSystem.current is the first enabled one.</summary>
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        GameObject m_CurrentSelected;
        bool m_SelectionGuard;
        BaseEventData m_DummyData;

        public static EventSystem current
        {
            get { systems.RemoveAll(s => s == null); return systems.Count > 0 ? systems[0] : null; }
            // An event system not yet in the list is put first here, whereas Unity logs an error
            // and leaves current unchanged.
            set
            {
                int i = systems.IndexOf(value);
                if (i > 0) { systems.RemoveAt(i); systems.Insert(0, value); }
                else if (i < 0 && value != null) systems.Insert(0, value);
            }
        }

        internal bool sendNavigationEvents { get; set; } = true;
        internal GameObject firstSelectedGameObject { get; set; }
        public GameObject currentSelectedGameObject => m_CurrentSelected;
        public bool alreadySelecting => m_SelectionGuard;
        internal BaseInputModule currentInputModule { get; private set; }

        protected override void OnEnable()
        {
            base.OnEnable();
            systems.Add(this);
        }
        /// <summary>
        /// Unlike Unity, disabling does not deactivate or drop the current input module.
        /// </summary>
        protected override void OnDisable()
        {
            systems.Remove(this);
            base.OnDisable();
        }
        protected override void Start()
        {
            base.Start();
            if (firstSelectedGameObject != null && m_CurrentSelected == null) SetSelectedGameObject(firstSelectedGameObject);
        }
        protected virtual void Update()
        {
            if (current != this) return;
            UpdateModules();
            if (currentInputModule != null) currentInputModule.Process();
            // The update-selected event is sent here by the event system itself, whereas in Unity
            // the input module's Process sends it.
            if (m_CurrentSelected != null && sendNavigationEvents)
                ExecuteEvents.Execute(m_CurrentSelected, baseEventDataCache, ExecuteEvents.updateSelectedHandler);
        }

        internal void UpdateModules() => currentInputModule = GetComponents<BaseInputModule>().FirstOrDefault(m => m.IsActive() && m.IsModuleSupported());

        BaseEventData baseEventDataCache => m_DummyData ?? (m_DummyData = new BaseEventData(this));

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, baseEventDataCache);
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard) { Debug.LogError("Attempting to select " + selected + "while already selecting an object."); return; }
            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected) return;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally { m_SelectionGuard = false; }
        }

        /// <summary>Asks every enabled raycaster for hits and sorts them, nearest (topmost) first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (var module in BaseRaycaster.all.ToArray())
                if (module != null && module.IsActive()) module.Raycast(eventData, raycastResults);
            raycastResults.Sort(Compare);
        }
        static int Compare(RaycastResult a, RaycastResult b)
        {
            // When both raycasters have an event camera, Unity first puts the results of the
            // camera with the greater depth ahead; this stub skips that step.
            if (a.module != b.module && a.module != null && b.module != null)
            {
                if (a.module.sortOrderPriority != b.module.sortOrderPriority) return b.module.sortOrderPriority.CompareTo(a.module.sortOrderPriority);
                if (a.module.renderOrderPriority != b.module.renderOrderPriority) return b.module.renderOrderPriority.CompareTo(a.module.renderOrderPriority);
            }
            // The raw sortingLayer values are compared here, whereas Unity compares each layer's
            // order value.
            if (a.sortingLayer != b.sortingLayer) return b.sortingLayer.CompareTo(a.sortingLayer);
            if (a.sortingOrder != b.sortingOrder) return b.sortingOrder.CompareTo(a.sortingOrder);
            if (a.depth != b.depth && a.module != null && b.module != null && a.module.rootRaycaster == b.module.rootRaycaster) return b.depth.CompareTo(a.depth);
            if (a.distance != b.distance) return a.distance.CompareTo(b.distance);
            return a.index.CompareTo(b.index);
        }

        public override string ToString() => "<b>Selected:</b>" + currentSelectedGameObject;
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        internal static readonly List<BaseRaycaster> all = new List<BaseRaycaster>();
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
        public abstract Camera eventCamera { get; }
        public virtual int sortOrderPriority => int.MinValue;
        public virtual int renderOrderPriority => int.MinValue;
        internal BaseRaycaster rootRaycaster
        {
            get
            {
                BaseRaycaster root = this;
                for (var t = transform.parent; t != null; t = t.parent)
                    foreach (var r in t.GetComponents<BaseRaycaster>()) if (r.isActiveAndEnabled) root = r;
                return root;
            }
        }
        protected override void OnEnable() { base.OnEnable(); all.Add(this); }
        protected override void OnDisable() { all.Remove(this); base.OnDisable(); }
        public override string ToString() => "Name: " + gameObject + "\neventCamera: " + eventCamera + "\nsortOrderPriority: " + sortOrderPriority + "\nrenderOrderPriority: " + renderOrderPriority;
    }

    [RequireComponent(typeof(EventSystem))]
    internal abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem => GetComponent<EventSystem>();
        internal abstract void Process();
        internal virtual bool IsModuleSupported() => true;
    }
}
