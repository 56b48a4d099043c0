// Stand-in for the engine's UI types: GraphicRaycaster.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{

    /// <summary>Finds the raycast-target graphics of its canvas under a screen point, topmost first.</summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        protected GraphicRaycaster() { }
        internal bool ignoreReversedGraphics { get; set; } = true;

        Canvas canvas => GetComponent<Canvas>();
        public override int sortOrderPriority => canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay ? canvas.sortingOrder : base.sortOrderPriority;
        public override int renderOrderPriority => canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay ? canvas.rootCanvas.renderOrder : base.renderOrderPriority;
        public override Camera eventCamera => canvas == null ? null : canvas.EventCamera;

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var c = canvas;
            if (c == null) return;
            c.rootCanvas.UpdateRootRect();
            Camera cam = eventCamera;
            Vector2 pos = eventData.position;
            var hits = new List<KeyValuePair<Graphic, int>>();
            int depth = 0;
            foreach (var g in c.GetComponentsInChildren<Graphic>())
            {
                if (!g.IsActive() || g.canvas != c) continue;
                // Depth here is the order of the canvas's active graphics in a children walk,
                // counted before the raycast-target and cull checks. Unity takes each graphic's
                // depth from its canvas renderer instead.
                int d = depth++;
                if (!g.raycastTarget || g.canvasRenderer.cull) continue;
                if (!RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, pos, cam)) continue;
                if (g.Raycast(pos, cam)) hits.Add(new KeyValuePair<Graphic, int>(g, d));
            }
            hits.Sort((a, b) => b.Value.CompareTo(a.Value));
            Vector3 camForward = cam == null ? Vector3.forward : cam.transform.rotation * Vector3.forward;
            foreach (var kv in hits)
            {
                var go = kv.Key.gameObject;
                Vector3 goForward = go.transform.rotation * Vector3.forward;
                if (ignoreReversedGraphics && Vector3.Dot(camForward, goForward) <= 0f) continue;
                float distance = 0f;
                Vector3 world = go.transform.position;
                if (cam != null && c.renderMode != RenderMode.ScreenSpaceOverlay)
                {
                    distance = Vector3.Dot(goForward, go.transform.position - cam.transform.position) / Vector3.Dot(goForward, camForward);
                    if (distance < 0f) continue;
                    world = cam.transform.position + camForward * distance;
                }
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = go,
                    module = this,
                    distance = distance,
                    screenPosition = pos,
                    worldPosition = world,
                    worldNormal = -goForward,
                    index = resultAppendList.Count,
                    depth = kv.Value,
                    sortingLayer = c.sortingLayerID,
                    sortingOrder = c.sortingOrder,
                });
            }
        }
    }
}
