// Stand-in for the engine's UI types: Image and RawImage.
using System;

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }

    /// <summary>Shows a sprite; holds its type, fill and aspect settings.</summary>
    public class Image : MaskableGraphic, ICanvasRaycastFilter, ILayoutElement
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        internal enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        [SerializeField] Sprite m_Sprite;
        Sprite m_OverrideSprite;
        [SerializeField] Type m_Type = Type.Simple;
        [SerializeField] bool m_PreserveAspect;
        [SerializeField] bool m_FillCenter = true;
        [SerializeField] FillMethod m_FillMethod = FillMethod.Radial360;
        [SerializeField] float m_FillAmount = 1f;
        [SerializeField] bool m_FillClockwise = true;
        [SerializeField] int m_FillOrigin;
        [SerializeField] bool m_UseSpriteMesh;
        [SerializeField] float m_PixelsPerUnitMultiplier = 1f;
        float m_AlphaHitTestMinimumThreshold;

        protected Image() { }

        public Sprite sprite { get => m_Sprite; set { if (m_Sprite == value) return; m_Sprite = value; SetAllDirty(); } }
        public Sprite overrideSprite { get => activeSprite; set { if (m_OverrideSprite == value) return; m_OverrideSprite = value; SetAllDirty(); } }
        Sprite activeSprite => m_OverrideSprite != null ? m_OverrideSprite : m_Sprite;
        public Type type { get => m_Type; set { if (m_Type == value) return; m_Type = value; SetVerticesDirty(); } }
        public bool preserveAspect { get => m_PreserveAspect; set { m_PreserveAspect = value; SetVerticesDirty(); } }
        public float fillAmount { get => m_FillAmount; set { value = Mathf.Clamp01(value); if (m_FillAmount == value) return; m_FillAmount = value; SetVerticesDirty(); } }

        internal float pixelsPerUnit
        {
            get
            {
                float spritePpu = activeSprite != null ? activeSprite.pixelsPerUnit : 100f;
                float refPpu = canvas != null ? canvas.referencePixelsPerUnit : 100f;
                return spritePpu / refPpu;
            }
        }
        protected float multipliedPixelsPerUnit => pixelsPerUnit * m_PixelsPerUnitMultiplier;

        public override Texture mainTexture
        {
            get
            {
                if (activeSprite != null) return activeSprite.texture;
                if (material != null && material.mainTexture != null) return material.mainTexture;
                return s_WhiteTexture2D;
            }
        }
        public override Material material { get => m_Material != null ? m_Material : defaultMaterial; set => base.material = value; }

        /// <summary>Sizes the rect to the sprite's pixel size.</summary>
        public override void SetNativeSize()
        {
            var s = activeSprite;
            if (s == null) return;
            float ppu = pixelsPerUnit;
            var rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(s.rect.width / ppu, s.rect.height / ppu);
            SetAllDirty();
        }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        /// <summary>
        /// Unity's Image always reports a minWidth of 0. This stub instead gives the left plus
        /// right sprite border divided by multipliedPixelsPerUnit for Sliced and Tiled types, and
        /// preferredWidth reuses that value for those types.
        /// </summary>
        public virtual float minWidth => type == Type.Sliced || type == Type.Tiled ? (activeSprite != null ? (activeSprite.border.x + activeSprite.border.z) / multipliedPixelsPerUnit : 0f) : 0f;
        public virtual float preferredWidth => activeSprite == null ? 0f : type == Type.Sliced || type == Type.Tiled ? minWidth : activeSprite.rect.width / pixelsPerUnit;
        public virtual float flexibleWidth => -1f;
        /// <summary>
        /// As with minWidth, Unity reports 0 here, while this stub gives the top plus bottom sprite
        /// border for Sliced and Tiled types.
        /// </summary>
        public virtual float minHeight => type == Type.Sliced || type == Type.Tiled ? (activeSprite != null ? (activeSprite.border.y + activeSprite.border.w) / multipliedPixelsPerUnit : 0f) : 0f;
        public virtual float preferredHeight => activeSprite == null ? 0f : type == Type.Sliced || type == Type.Tiled ? minHeight : activeSprite.rect.height / pixelsPerUnit;
        public virtual float flexibleHeight => -1f;
        public virtual int layoutPriority => 0;

        /// <summary>With a hit-test threshold above zero, only points whose sprite pixel alpha reaches it count.</summary>
        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            if (m_AlphaHitTestMinimumThreshold <= 0f) return true;
            if (m_AlphaHitTestMinimumThreshold > 1f) return false;
            var s = activeSprite;
            if (s == null || s.texture == null) return true;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPoint, eventCamera, out Vector2 local)) return false;
            Rect r = GetPixelAdjustedRect();
            if (r.width <= 0f || r.height <= 0f) return false;
            // The point is mapped linearly across the whole rect into the sprite's texture rect.
            // Unity also maps it through sliced and tiled layouts before sampling the texture's
            // alpha.
            float u = (local.x - r.x) / r.width, v = (local.y - r.y) / r.height;
            Rect tr = s.textureRect;
            int px = Mathf.FloorToInt(tr.x + u * tr.width), py = Mathf.FloorToInt(tr.y + v * tr.height);
            try { return s.texture.GetPixel(px, py).a >= m_AlphaHitTestMinimumThreshold; }
            catch (Exception e) { Debug.LogError("Using alphaHitTestMinimumThreshold greater than 0 on Image whose sprite texture cannot be read. " + e.Message); return true; }
        }
    }

    /// <summary>Shows a texture with a uv rect.</summary>
    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        protected RawImage() { }
        public Texture texture { get => m_Texture; set { if (m_Texture == value) return; m_Texture = value; SetVerticesDirty(); SetMaterialDirty(); } }
        internal Rect uvRect { get => m_UVRect; set { if (m_UVRect == value) return; m_UVRect = value; SetVerticesDirty(); } }
        public override Texture mainTexture
        {
            get
            {
                if (m_Texture != null) return m_Texture;
                if (material != null && material.mainTexture != null) return material.mainTexture;
                return s_WhiteTexture2D;
            }
        }
        public override void SetNativeSize()
        {
            var tex = mainTexture;
            if (tex == null) return;
            var rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(Mathf.RoundToInt(tex.width * uvRect.width), Mathf.RoundToInt(tex.height * uvRect.height));
        }
    }
}
