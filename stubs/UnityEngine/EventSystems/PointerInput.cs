// Stand-in for the engine's events types: a helper for the player program to feed pointer input to objects.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>Feeds pointer events to a named object as a mouse would: the pointer moves onto it (exit on
    /// the previous hovered hierarchy, enter on the new one), then left button down, up and click.</summary>
    public static class PointerInput
    {
        static GameObject hovered;

        /// <summary>Clicks the target; returns whether any handler ran.</summary>
        public static bool Click(GameObject target) => Click(target, PointerEventData.InputButton.Left);
        public static bool Click(GameObject target, PointerEventData.InputButton button)
        {
            if (target == null || !target.activeInHierarchy) return false;
            var data = NewData(target);
            data.button = button;
            bool any = MoveTo(target, data);
            any |= Press(target, data);
            data.clickCount = 1;
            data.clickTime = Time.unscaledTime;

            any |= ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            if (data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick)
                any |= ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
            data.eligibleForClick = false;
            data.pointerPress = null;
            data.rawPointerPress = null;
            return any;
        }

        /// <summary>Drags source onto target as a mouse would: the left button goes down on the source, the
        /// pointer moves onto the target (the drag begins and follows it), and the button is let go there: the
        /// target's hierarchy gets the drop, then the dragged object the drag's end. Returns whether any handler ran.</summary>
        public static bool Drag(GameObject source, GameObject target)
        {
            if (source == null || !source.activeInHierarchy || target == null || !target.activeInHierarchy) return false;
            var data = NewData(source);
            bool any = MoveTo(source, data);
            any |= Press(source, data);
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(source);
            if (data.pointerDrag != null) any |= ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);

            // The pointer moves onto the target: the drag begins (a press on another object than the dragged one
            // is let go), the pointer enters the target and the dragged object follows it.
            var over = NewData(target);
            data.delta = over.position - data.position;
            data.position = over.position;
            data.pointerCurrentRaycast = over.pointerCurrentRaycast;
            if (data.pointerDrag != null)
            {
                any |= ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
                data.dragging = true;
                if (data.pointerPress != data.pointerDrag)
                {
                    any |= ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                    data.eligibleForClick = false;
                    data.pointerPress = null;
                    data.rawPointerPress = null;
                }
            }
            data.hovered.Clear();
            any |= MoveTo(target, data);
            if (data.dragging) any |= ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);

            // The button is let go over the target.
            any |= ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            if (data.pointerPress != null && data.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(target) && data.eligibleForClick)
                any |= ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
            else if (data.dragging)
                any |= ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.dropHandler) != null;
            if (data.dragging) any |= ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            data.eligibleForClick = false;
            data.pointerPress = null;
            data.rawPointerPress = null;
            data.dragging = false;
            data.pointerDrag = null;
            return any;
        }

        /// <summary>The left button goes down on the target: a selection elsewhere is let go, the target's hierarchy
        /// gets the pointer-down, and the press belongs to the object that took it (else to the click handler).
        /// Returns whether a pointer-down handler ran.</summary>
        static bool Press(GameObject target, PointerEventData data)
        {
            data.eligibleForClick = true;
            data.delta = Vector2.zero;
            data.dragging = false;
            data.useDragThreshold = true;
            data.pressPosition = data.position;
            data.pointerPressRaycast = data.pointerCurrentRaycast;
            var es = EventSystem.current;
            if (es != null && ExecuteEvents.GetEventHandler<ISelectHandler>(target) != es.currentSelectedGameObject) es.SetSelectedGameObject(null, data);
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            data.pointerPress = pressed ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            data.rawPointerPress = target;
            return pressed != null;
        }


        static PointerEventData NewData(GameObject target)
        {
            var data = new PointerEventData(EventSystem.current) { pointerId = -1, button = PointerEventData.InputButton.Left };
            if (target == null) return data;
            BaseRaycaster module = null;
            for (var t = target.transform; t != null && module == null; t = t.parent)
                foreach (var r in t.GetComponents<BaseRaycaster>()) if (r.isActiveAndEnabled) { module = r; break; }
            Vector3 world = target.transform.position;
            if (target.transform is RectTransform rt)
            {
                Rect r = rt.rect;
                world = rt.TransformPoint(new Vector3(r.center.x, r.center.y, 0f));
            }
            Vector2 screen = RectTransformUtility.WorldToScreenPoint(module != null ? module.eventCamera : null, world);
            data.position = screen;
            data.pointerCurrentRaycast = new RaycastResult { gameObject = target, module = module, worldPosition = world, screenPosition = screen, worldNormal = Vector3.back };
            return data;
        }

        static List<GameObject> Chain(GameObject go)
        {
            var list = new List<GameObject>();
            for (var t = go?.transform; t != null; t = t.parent) list.Add(t.gameObject);
            return list;
        }

        static bool MoveTo(GameObject target, PointerEventData data)
        {
            if (hovered == target) { data.pointerEnter = target; data.hovered.AddRange(Chain(target)); return false; }
            bool any = false;
            var oldChain = Chain(hovered);
            var newChain = Chain(target);
            foreach (var go in oldChain)
            {
                if (newChain.Contains(go)) break;
                any |= ExecuteEvents.Execute(go, data, ExecuteEvents.pointerExitHandler);
            }
            hovered = target;
            data.pointerEnter = target;
            for (int i = 0; i < newChain.Count; i++)
            {
                var go = newChain[i];
                if (oldChain.Contains(go)) break;
                data.hovered.Add(go);
                any |= ExecuteEvents.Execute(go, data, ExecuteEvents.pointerEnterHandler);
            }
            return any;
        }
    }
}
