// Stand-in for the engine's UI types: Mask and RectMask2D (they hold their settings and filter raycasts to their rect).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Masks its children to its graphic; raycasts outside its rect do not reach them.</summary>
    [ExecuteAlways]
    [RequireComponent(typeof(RectTransform))]
    [DisallowMultipleComponent]
    public class Mask : UIBehaviour, ICanvasRaycastFilter, IMaterialModifier
    {
        [SerializeField] bool m_ShowMaskGraphic = true;
        protected Mask() { }
        public RectTransform rectTransform => transform as RectTransform;
        public Graphic graphic => GetComponent<Graphic>();
        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) =>
            !isActiveAndEnabled || RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
        public virtual Material GetModifiedMaterial(Material baseMaterial) => baseMaterial;
        protected override void OnEnable() { base.OnEnable(); NotifyChildren(); }
        protected override void OnDisable() { base.OnDisable(); NotifyChildren(); }
        void NotifyChildren() { if (gameObject == null) return; foreach (var m in GetComponentsInChildren<IMaskable>()) m.RecalculateMasking(); }
    }

    /// <summary>Clips its children to its rect; raycasts outside its rect do not reach them.</summary>
    [ExecuteAlways]
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public class RectMask2D : UIBehaviour, IClipper, ICanvasRaycastFilter
    {
        readonly HashSet<IClippable> m_Clippables = new HashSet<IClippable>();
        protected RectMask2D() { }
        public Vector4 padding { get; set; }
        public RectTransform rectTransform => transform as RectTransform;
        internal Rect canvasRect
        {
            get
            {
                var corners = new Vector3[4];
                rectTransform.GetWorldCorners(corners);
                Canvas c = null;
                for (var t = transform; t != null && c == null; t = t.parent) c = t.GetComponent<Canvas>();
                if (c != null) { var root = c.rootCanvas.transform; for (int i = 0; i < 4; i++) corners[i] = root.InverseTransformPoint(corners[i]); }
                Vector2 min = corners[0], max = corners[0];
                for (int i = 1; i < 4; i++) { min = Vector2.Min(min, corners[i]); max = Vector2.Max(max, corners[i]); }
                return new Rect(min, max - min);
            }
        }
        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) =>
            !isActiveAndEnabled || RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
        public virtual void PerformClipping()
        {
            Rect clip = canvasRect;
            foreach (var c in m_Clippables) { c.SetClipRect(clip, true); c.Cull(clip, true); }
        }
        protected override void OnEnable() { base.OnEnable(); foreach (var c in GetComponentsInChildren<IClippable>()) c.RecalculateClipping(); }
        protected override void OnDisable() { m_Clippables.Clear(); base.OnDisable(); }
    }
}
