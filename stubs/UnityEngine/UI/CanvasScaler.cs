// Stand-in for the engine's UI types: CanvasScaler and GraphicRaycaster.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Sets its canvas's scale factor from the screen size (and sizes the root canvas to the screen).</summary>
    [RequireComponent(typeof(Canvas))]
    [ExecuteAlways]
    [DisallowMultipleComponent]
    public class CanvasScaler : UIBehaviour
    {
        internal enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        internal enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
        public enum Unit { Centimeters, Millimeters, Inches, Points, Picas }

        protected CanvasScaler() { }
        internal ScaleMode uiScaleMode { get; set; } = ScaleMode.ConstantPixelSize;
        public float referencePixelsPerUnit { get; set; } = 100f;
        public float scaleFactor { get; set; } = 1f;
        internal Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        internal ScreenMatchMode screenMatchMode { get; set; } = ScreenMatchMode.MatchWidthOrHeight;
        internal float matchWidthOrHeight { get; set; }
        internal Unit physicalUnit { get; set; } = Unit.Points;
        internal float fallbackScreenDPI { get; set; } = 96f;

        protected override void OnEnable() { base.OnEnable(); Handle(); }
        protected virtual void Update() => Handle();

        protected virtual void Handle()
        {
            var canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.isRootCanvas) return;
            if (canvas.renderMode != RenderMode.WorldSpace)
            {
                float s = scaleFactor;
                if (uiScaleMode == ScaleMode.ScaleWithScreenSize)
                {
                    var screen = new Vector2(Screen.width, Screen.height);
                    float logW = Mathf.Log(screen.x / referenceResolution.x, 2f), logH = Mathf.Log(screen.y / referenceResolution.y, 2f);
                    switch (screenMatchMode)
                    {
                        case ScreenMatchMode.Expand: s = Mathf.Min(screen.x / referenceResolution.x, screen.y / referenceResolution.y); break;
                        case ScreenMatchMode.Shrink: s = Mathf.Max(screen.x / referenceResolution.x, screen.y / referenceResolution.y); break;
                        default: s = Mathf.Pow(2f, Mathf.Lerp(logW, logH, matchWidthOrHeight)); break;
                    }
                }
                else if (uiScaleMode == ScaleMode.ConstantPhysicalSize)
                {
                    float dpi = Screen.dpi == 0f ? fallbackScreenDPI : Screen.dpi;
                    float target = physicalUnit == Unit.Centimeters ? 2.54f : physicalUnit == Unit.Millimeters ? 25.4f : physicalUnit == Unit.Inches ? 1f : physicalUnit == Unit.Points ? 72f : 6f;
                    s = dpi / target;
                }
                canvas.scaleFactor = s;
            }
            canvas.referencePixelsPerUnit = referencePixelsPerUnit;
            canvas.UpdateRootRect();
        }
    }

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
