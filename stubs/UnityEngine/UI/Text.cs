// Stand-in for the engine's UI types: Text, with sizes from the stand-in text layout (TextGenerator).
using System;

namespace UnityEngine.UI
{
    /// <summary>A text label. preferredWidth / preferredHeight and cachedTextGenerator come from a fixed-metric
    /// layout (see TextGenerator), so they grow with the text, the font size and line breaks.</summary>
    public class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] bool m_BestFit;
        [SerializeField] int m_MinSize = 10;
        [SerializeField] int m_MaxSize = 40;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] bool m_AlignByGeometry;
        [SerializeField] bool m_RichText = true;
        [SerializeField] HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;
        [SerializeField] float m_LineSpacing = 1f;
        [SerializeField] protected string m_Text = string.Empty;
        TextGenerator m_TextCache, m_TextCacheForLayout;

        protected Text() { }
        internal override void CopyOwnState() { base.CopyOwnState(); m_TextCache = null; m_TextCacheForLayout = null; }

        public virtual string text
        {
            get => m_Text;
            set
            {
                value = value ?? string.Empty;
                if (m_Text == value) return;
                m_Text = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }
        public Font font { get => m_Font; set { if (m_Font == value) return; m_Font = value; SetAllDirty(); } }
        public int fontSize { get => m_FontSize; set { if (m_FontSize == value) return; m_FontSize = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public bool resizeTextForBestFit { get => m_BestFit; set { m_BestFit = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public int resizeTextMaxSize { get => m_MaxSize; set { m_MaxSize = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public HorizontalWrapMode horizontalOverflow { get => m_HorizontalOverflow; set { m_HorizontalOverflow = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public VerticalWrapMode verticalOverflow { get => m_VerticalOverflow; set { m_VerticalOverflow = value; SetVerticesDirty(); SetLayoutDirty(); } }
        internal float pixelsPerUnit
        {
            get
            {
                var c = canvas;
                if (c == null) return 1f;
                if (font == null || font.dynamic) return c.scaleFactor;
                // Non-dynamic fonts give 1 here; Unity's Text returns the font's own size divided
                // by fontSize for them when both sizes are positive.
                return 1f;
            }
        }
        public override Texture mainTexture => font != null && font.material != null && font.material.mainTexture != null ? font.material.mainTexture : (m_Material != null ? m_Material.mainTexture : base.mainTexture);

        Vector2 RectSize => rectTransform != null ? rectTransform.rect.size : Vector2.zero;

        /// <summary>The layout of the current text in the current rect (characters, lines, vertices).</summary>
        public TextGenerator cachedTextGenerator
        {
            get
            {
                // Each read repopulates the generator with the current text and rect; Unity's Text
                // only returns the cache, which is filled when the mesh is built.
                var gen = m_TextCache ?? (m_TextCache = new TextGenerator());
                gen.Populate(m_Text, GetGenerationSettings(RectSize));
                return gen;
            }
        }
        public TextGenerator cachedTextGeneratorForLayout => m_TextCacheForLayout ?? (m_TextCacheForLayout = new TextGenerator());

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            var s = new TextGenerationSettings
            {
                generationExtents = extents,
                font = m_Font,
                fontSize = m_FontSize,
                fontStyle = m_FontStyle,
                color = color,
                lineSpacing = m_LineSpacing,
                richText = m_RichText,
                textAnchor = m_Alignment,
                alignByGeometry = m_AlignByGeometry,
                scaleFactor = pixelsPerUnit,
                resizeTextForBestFit = m_BestFit,
                resizeTextMinSize = m_MinSize,
                resizeTextMaxSize = m_MaxSize,
                updateBounds = false,
                verticalOverflow = m_VerticalOverflow,
                horizontalOverflow = m_HorizontalOverflow,
                generateOutOfBounds = false,
                pivot = rectTransform != null ? rectTransform.pivot : new Vector2(0.5f, 0.5f),
            };
            return s;
        }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth => 0f;
        /// <summary>Width of the longest line, without wrapping.</summary>
        public virtual float preferredWidth => cachedTextGeneratorForLayout.GetPreferredWidth(m_Text, GetGenerationSettings(Vector2.zero));
        public virtual float flexibleWidth => -1f;
        public virtual float minHeight => 0f;
        /// <summary>Height of all lines, wrapped at the rect's current width when wrapping is on.</summary>
        public virtual float preferredHeight => cachedTextGeneratorForLayout.GetPreferredHeight(m_Text, GetGenerationSettings(new Vector2(RectSize.x, 0f)));
        public virtual float flexibleHeight => -1f;
        public virtual int layoutPriority => 0;

        internal void FontTextureChanged() { if (IsActive()) SetAllDirty(); }
        public override void OnRebuildRequested() { FontTextureChanged(); base.OnRebuildRequested(); }
    }
}
