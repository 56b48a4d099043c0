// Stand-in for the engine's UI types: Graphic, MaskableGraphic and the canvas element interfaces.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

    public interface ICanvasElement
    {
        void Rebuild(CanvasUpdate executing);
        void LayoutComplete();
        void GraphicUpdateComplete();
    }
    internal interface IMaterialModifier { Material GetModifiedMaterial(Material baseMaterial); }
    public interface IMeshModifier { void ModifyMesh(VertexHelper verts); }

    /// <summary>Base of the visible UI elements: colour, material, raycast target, the canvas it is under.
    /// Needs a RectTransform and a CanvasRenderer (added with it).</summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    [ExecuteAlways]
    public abstract class Graphic : UIBehaviour, ICanvasElement
    {
        static Material s_DefaultUI;
        static Texture2D s_WhiteTexture;
        protected static Texture2D s_WhiteTexture2D => s_WhiteTexture ?? (s_WhiteTexture = Texture2D.whiteTexture);

        protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        bool m_VertsDirty, m_MaterialDirty, m_LayoutDirty;
        Coroutine m_Tween;

        internal static Material defaultGraphicMaterial => s_DefaultUI ?? (s_DefaultUI = Canvas.GetDefaultCanvasMaterial());

        public virtual Color color { get => m_Color; set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); } }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    foreach (var c in t.gameObject.GetComponents<Canvas>()) if (c.isActiveAndEnabled) return c;
                return null;
            }
        }
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
        public virtual Material defaultMaterial => defaultGraphicMaterial;
        public virtual Material material { get => m_Material != null ? m_Material : defaultMaterial; set { if (m_Material == value) return; m_Material = value; SetMaterialDirty(); } }
        internal virtual Material materialForRendering
        {
            get
            {
                var m = material;
                foreach (var mod in GetComponents<IMaterialModifier>())
                    if (!(mod is Behaviour b) || b.isActiveAndEnabled) m = mod.GetModifiedMaterial(m);
                return m;
            }
        }
        public virtual Texture mainTexture => s_WhiteTexture2D;

        internal override void CopyOwnState() { base.CopyOwnState(); m_Tween = null; }

        public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
        /// <summary>
        /// These only set flags, and nothing in them queues a rebuild. Unity also registers the
        /// graphic, and its layout, with the canvas update registry and fires the dirty callbacks.
        /// </summary>
        public virtual void SetLayoutDirty() => m_LayoutDirty = true;
        public virtual void SetVerticesDirty() => m_VertsDirty = true;
        public virtual void SetMaterialDirty() => m_MaterialDirty = true;

        protected override void OnEnable() { base.OnEnable(); SetAllDirty(); }
        /// <summary>
        /// Unity also clears the canvas renderer and marks layout dirty on disable. This stub does
        /// neither.
        /// </summary>
        protected override void OnDisable() { base.OnDisable(); }
        protected override void OnRectTransformDimensionsChange() { SetVerticesDirty(); SetLayoutDirty(); }
        protected override void OnTransformParentChanged() { SetAllDirty(); }
        protected override void OnDidApplyAnimationProperties() { SetAllDirty(); }

        /// <summary>Builds the mesh (OnPopulateMesh, then the IMeshModifier components) when it is dirty.</summary>
        public virtual void Rebuild(CanvasUpdate update)
        {
            if (update != CanvasUpdate.PreRender) return;
            if (m_VertsDirty) { UpdateGeometry(); m_VertsDirty = false; }
            if (m_MaterialDirty) { UpdateMaterial(); m_MaterialDirty = false; }
        }
        public virtual void LayoutComplete() { m_LayoutDirty = false; }
        public virtual void GraphicUpdateComplete() { }
        protected virtual void UpdateMaterial()
        {
            if (!IsActive()) return;
            canvasRenderer.SetMaterial(materialForRendering, 0);
            canvasRenderer.SetTexture(mainTexture);
        }
        protected virtual void UpdateGeometry()
        {
            // The helper's vertices are dropped when it is disposed. Unity copies them into a mesh
            // and hands that mesh to the canvas renderer.
            using (var vh = new VertexHelper())
            {
                if (rectTransform != null && rectTransform.rect.width >= 0f && rectTransform.rect.height >= 0f) OnPopulateMesh(vh);
                foreach (var mod in GetComponents<IMeshModifier>())
                    if (!(mod is Behaviour b) || b.isActiveAndEnabled) mod.ModifyMesh(vh);
            }
        }
        /// <summary>Fills the helper with the element's vertices: a quad over the rect in the graphic's colour.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = GetPixelAdjustedRect();
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        public virtual void SetNativeSize() { }
        /// <summary>
        /// This stub always returns the unrounded rect. Unity snaps it to pixels when the canvas is
        /// pixel perfect.
        /// </summary>
        public Rect GetPixelAdjustedRect() => rectTransform != null ? rectTransform.rect : new Rect();

        /// <summary>True unless a raycast filter (CanvasGroup, ICanvasRaycastFilter script) on this object or
        /// above it rejects the point; the walk stops above a canvas that overrides sorting.</summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled) return false;
            bool ignoreGroups = false;
            for (var t = transform; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (var comp in t.gameObject.GetComponents<Component>())
                {
                    if (comp is Canvas cv && cv.isActiveAndEnabled && cv.overrideSorting) stop = true;
                    if (!(comp is ICanvasRaycastFilter filter)) continue;
                    if (comp is Behaviour b && !b.isActiveAndEnabled) continue;
                    if (comp is CanvasGroup g)
                    {
                        if (ignoreGroups) continue;
                        if (g.ignoreParentGroups) ignoreGroups = true;
                    }
                    if (!filter.IsRaycastLocationValid(sp, eventCamera)) return false;
                }
                if (stop) break;
            }
            return true;
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) => CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        /// <summary>Tweens the renderer's colour (not the color property) to the target over the duration.</summary>
        internal virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (!useRGB && !useAlpha) return;
            var cr = canvasRenderer;
            Color from = cr.GetColor();
            if (!useRGB) targetColor = new Color(from.r, from.g, from.b, targetColor.a);
            else if (!useAlpha) targetColor = new Color(targetColor.r, targetColor.g, targetColor.b, from.a);
            if (m_Tween != null) { StopCoroutine(m_Tween); m_Tween = null; }
            if (duration <= 0f || !isActiveAndEnabled) { cr.SetColor(targetColor); return; }
            m_Tween = StartCoroutine(Tween(cr, from, targetColor, duration, ignoreTimeScale));
        }
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => CrossFadeColor(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false);
        IEnumerator Tween(CanvasRenderer cr, Color from, Color to, float duration, bool ignoreTimeScale)
        {
            float elapsed = 0f;
            while (elapsed < duration)
            {
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                cr.SetColor(Color.Lerp(from, to, Mathf.Clamp01(elapsed / duration)));
                yield return null;
            }
            m_Tween = null;
        }

        public virtual void OnRebuildRequested() => SetAllDirty();
    }

    /// <summary>A graphic that masks and clip rects can cut.</summary>
    public abstract class MaskableGraphic : Graphic, IMaterialModifier
    {
        [SerializeField] bool m_Maskable = true;

        /// <summary>
        /// The material passes through unchanged here, so no mask or clip rect has any effect.
        /// Unity swaps in a stencil material when the graphic is maskable and a Mask is above it.
        /// </summary>
        public virtual Material GetModifiedMaterial(Material baseMaterial) => baseMaterial;
    }
}
