// Stand-in for the engine's UI types of the UnityEngine namespace: Canvas, CanvasGroup, CanvasRenderer, text layout.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    /// <summary>A canvas: holds its render settings. Nested canvases inherit the root's mode and camera.</summary>
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        RenderMode m_renderMode;
        Camera m_worldCamera;
        float m_scaleFactor = 1f;

        public RenderMode renderMode { get => isRootCanvas ? m_renderMode : rootCanvas.renderMode; set => m_renderMode = value; }
        public Camera worldCamera { get => m_worldCamera; set => m_worldCamera = value; }
        public float scaleFactor { get => isRootCanvas ? m_scaleFactor : rootCanvas.scaleFactor; set => m_scaleFactor = value; }
        public float referencePixelsPerUnit { get; set; } = 100f;
        internal float planeDistance { get; set; } = 100f;
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        /// <summary>
        /// This stub always reports 0, while Unity reports the canvas's real render order.
        /// </summary>
        public int renderOrder => 0;
        public Rect pixelRect => new Rect(0f, 0f, Screen.width, Screen.height);

        internal Canvas ParentCanvas
        {
            get
            {
                for (var t = transform?.parent; t != null; t = t.parent)
                    foreach (var c in t.gameObject.GetComponents<Canvas>()) if (c.enabled) return c;
                return null;
            }
        }
        internal bool isRootCanvas => ParentCanvas == null;
        public Canvas rootCanvas { get { var c = this; for (var p = c.ParentCanvas; p != null; p = p.ParentCanvas) c = p; return c; } }
        /// <summary>The camera that events on this canvas are seen through (none for an overlay canvas).</summary>
        internal Camera EventCamera => renderMode == RenderMode.ScreenSpaceOverlay ? null : rootCanvas.m_worldCamera;

        /// <summary>Drives a root screen-space canvas's rect as the engine does: the size of the screen in canvas
        /// units (pixels / scaleFactor), centred on the screen for an overlay canvas (world units = pixels), or
        /// planeDistance in front of the (orthographic) camera, scaled to fill its view.</summary>
        internal void UpdateRootRect()
        {
            if (!isRootCanvas || m_renderMode == RenderMode.WorldSpace || !(transform is RectTransform rt)) return;
            float s = m_scaleFactor > 0f ? m_scaleFactor : 1f;
            var size = new Vector2(Screen.width / s, Screen.height / s);
            rt.anchorMin = Vector2.zero; rt.anchorMax = Vector2.zero; rt.pivot = new Vector2(0.5f, 0.5f);
            if (rt.sizeDelta != size) rt.sizeDelta = size;
            var cam = m_renderMode == RenderMode.ScreenSpaceCamera ? m_worldCamera : null;
            if (cam == null)
            {
                var scale = new Vector3(s, s, s);
                if (rt.localScale != scale) rt.localScale = scale;
                var pos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
                if (rt.position != pos) rt.position = pos;
                if (rt.rotation != Quaternion.identity) rt.rotation = Quaternion.identity;
            }
            else
            {
                // The scale comes from orthographicSize alone, even for a perspective camera.
                // Unity sizes such a canvas to the camera's view height at planeDistance.
                float k = 2f * cam.orthographicSize / size.y;
                var scale = new Vector3(k, k, k);
                if (rt.localScale != scale) rt.localScale = scale;
                var ct = cam.transform;
                var pos = ct.position + ct.rotation * Vector3.forward * planeDistance;
                if (rt.position != pos) rt.position = pos;
                if (rt.rotation != ct.rotation) rt.rotation = ct.rotation;
            }
        }

        public static Material GetDefaultCanvasMaterial() => defaultMaterial ?? (defaultMaterial = new Material(Shader.Find("UI/Default")));
        static Material defaultMaterial;
    }

    /// <summary>Alpha and interaction settings for a group of UI elements; groups multiply down the hierarchy.</summary>
    public sealed class CanvasGroup : Behaviour, ICanvasRaycastFilter
    {
        float m_alpha = 1f;
        public float alpha { get => m_alpha; set => m_alpha = Mathf.Clamp01(value); }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) => blocksRaycasts;

        /// <summary>Walks the enabled groups from the object up (stopping after one that ignores its parents).</summary>
        internal static IEnumerable<CanvasGroup> GroupsAbove(GameObject go)
        {
            for (var t = go?.transform; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (var g in t.gameObject.GetComponents<CanvasGroup>())
                {
                    if (!g.isActiveAndEnabled) continue;
                    yield return g;
                    if (g.ignoreParentGroups) stop = true;
                }
                if (stop) yield break;
            }
        }
        internal static bool AllowsInteraction(GameObject go) { foreach (var g in GroupsAbove(go)) if (!g.interactable) return false; return true; }
        internal static float Alpha(GameObject go) { float a = 1f; foreach (var g in GroupsAbove(go)) a *= g.alpha; return a; }
    }

    /// <summary>What a UI element hands to the renderer: here it keeps the tint, alpha, material and texture.</summary>
    public sealed class CanvasRenderer : Component
    {
        Color m_color = Color.white;
        float m_alpha = 1f;
        Material m_material;
        Texture m_texture;
        public bool cull { get; set; }
        public void SetColor(Color color) { m_color = color; m_alpha = color.a; }
        public Color GetColor() => new Color(m_color.r, m_color.g, m_color.b, m_alpha);
        /// <summary>
        /// The index is ignored, and the one stored material is replaced, while Unity sets the
        /// material in that slot.
        /// </summary>
        public void SetMaterial(Material material, int index) => m_material = material;
        public void SetTexture(Texture texture) => m_texture = texture;
    }

    /// <summary>Conversions between screen points and rect transforms. A null camera means an overlay canvas,
    /// whose world units are screen pixels.</summary>
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            if (rect == null) return false;
            Vector3 origin, dir;
            ScreenRay(cam, screenPoint, out origin, out dir);
            Vector3 n = rect.rotation * Vector3.back, p0 = rect.position;
            float denom = Vector3.Dot(dir, n);
            if (Mathf.Abs(denom) < 1e-6f) return false;
            // A plane hit behind the ray's origin (t below zero) still gives true here, while
            // Unity returns false when its plane raycast fails.
            float t = Vector3.Dot(p0 - origin, n) / denom;
            worldPoint = origin + dir * t;
            return true;
        }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 world)) return false;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            if (rect == null || !ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local)) return false;
            Rect r = rect.rect;
            return local.x >= r.xMin && local.x <= r.xMax && local.y >= r.yMin && local.y <= r.yMax;
        }
        internal static void FlipLayoutOnAxis(RectTransform rect, int axis, bool keepPositioning, bool recursive)
        {
            if (rect == null) return;
            if (recursive) foreach (Transform c in rect) if (c is RectTransform rc) FlipLayoutOnAxis(rc, axis, false, true);
            Vector2 pivot = rect.pivot; pivot[axis] = 1f - pivot[axis]; rect.pivot = pivot;
            if (keepPositioning) return;
            Vector2 ap = rect.anchoredPosition; ap[axis] = -ap[axis]; rect.anchoredPosition = ap;
            Vector2 amin = rect.anchorMin, amax = rect.anchorMax;
            float t = amin[axis]; amin[axis] = 1f - amax[axis]; amax[axis] = 1f - t;
            rect.anchorMin = amin; rect.anchorMax = amax;
        }
        internal static void FlipLayoutAxes(RectTransform rect, bool keepPositioning, bool recursive)
        {
            if (rect == null) return;
            if (recursive) foreach (Transform c in rect) if (c is RectTransform rc) FlipLayoutAxes(rc, false, true);
            Vector2 Swap(Vector2 v) => new Vector2(v.y, v.x);
            rect.pivot = Swap(rect.pivot); rect.sizeDelta = Swap(rect.sizeDelta);
            if (keepPositioning) return;
            rect.anchoredPosition = Swap(rect.anchoredPosition); rect.anchorMin = Swap(rect.anchorMin); rect.anchorMax = Swap(rect.anchorMax);
        }

        /// <summary>The ray through a screen point: straight into the screen for an overlay canvas.</summary>
        internal static void ScreenRay(Camera cam, Vector2 screenPoint, out Vector3 origin, out Vector3 direction)
        {
            if (cam == null) { origin = new Vector3(screenPoint.x, screenPoint.y, -100f); direction = Vector3.forward; return; }
            Vector3 near = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 1f));
            Vector3 far = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 2f));
            direction = (far - near).normalized;
            if (direction == Vector3.zero) direction = Vector3.forward;
            origin = near - direction;
        }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector4 uv0, uv1, uv2, uv3;
        internal static UIVertex simpleVert = new UIVertex { position = Vector3.zero, normal = Vector3.back, tangent = new Vector4(1f, 0f, 0f, -1f), color = new Color32(255, 255, 255, 255) };
    }

    public struct UICharInfo
    {
        public Vector2 cursorPos;
        internal float charWidth;
    }

    internal struct UILineInfo
    {
        internal int startCharIdx;
        internal int height;
        internal float topY;
        internal float leading;
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public float scaleFactor;
        public FontStyle fontStyle;
        public TextAnchor textAnchor;
        public bool alignByGeometry;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize;
        public int resizeTextMaxSize;
        public bool updateBounds;
        public VerticalWrapMode verticalOverflow;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
        public bool generateOutOfBounds;
    }

    /// <summary>Lays text out with fixed glyph metrics (Latin glyphs 0.55 em wide, CJK and Hangul 1 em, line
    /// height 1.15 em times the line spacing), word wrap at the extents' width and the anchor's alignment.
    /// Positions are in the text rect's local space, as the engine reports them.</summary>
    public sealed class TextGenerator
    {
        readonly List<UICharInfo> m_characters = new List<UICharInfo>();
        readonly List<UILineInfo> m_lines = new List<UILineInfo>();
        readonly List<UIVertex> m_verts = new List<UIVertex>();
        string m_lastText;
        TextGenerationSettings m_lastSettings;
        bool m_valid;

        public TextGenerator() { }

        public IList<UICharInfo> characters => m_characters;
        public int characterCount => m_characters.Count;
        internal Rect rectExtents { get; private set; }
        internal int fontSizeUsedForBestFit { get; private set; }

        /// <summary>
        /// Unity's Populate can return false, for example when no font is set. Here a null font is
        /// laid out with the fixed metrics, and the result is always true.
        /// </summary>
        public bool Populate(string str, TextGenerationSettings settings)
        {
            str = str ?? "";
            if (m_valid && str == m_lastText && SameSettings(settings, m_lastSettings)) return true;
            m_lastText = str; m_lastSettings = settings; m_valid = true;
            int size = settings.fontSize;
            if (settings.resizeTextForBestFit) size = BestFit(str, settings);
            fontSizeUsedForBestFit = size;
            Layout(str, settings, size, m_characters, m_lines, out Rect extents);
            rectExtents = extents;
            m_verts.Clear();
            for (int i = 0; i + 1 < m_characters.Count; i++)
            {
                var ci = m_characters[i];
                if (ci.charWidth <= 0f) continue;
                float top = ci.cursorPos.y, bottom = top - size;
                AddQuad(new Vector3(ci.cursorPos.x, top), new Vector3(ci.cursorPos.x + ci.charWidth, bottom), settings.color);
            }
            return true;
        }
        void AddQuad(Vector3 tl, Vector3 br, Color color)
        {
            var v = UIVertex.simpleVert; v.color = color;
            v.position = tl; m_verts.Add(v);
            v.position = new Vector3(br.x, tl.y); m_verts.Add(v);
            v.position = br; m_verts.Add(v);
            v.position = new Vector3(tl.x, br.y); m_verts.Add(v);
        }
        static bool SameSettings(TextGenerationSettings a, TextGenerationSettings b) =>
            a.font == b.font && a.fontSize == b.fontSize && a.lineSpacing == b.lineSpacing && a.richText == b.richText && a.fontStyle == b.fontStyle
            && a.textAnchor == b.textAnchor && a.resizeTextForBestFit == b.resizeTextForBestFit && a.resizeTextMinSize == b.resizeTextMinSize
            && a.resizeTextMaxSize == b.resizeTextMaxSize && a.verticalOverflow == b.verticalOverflow && a.horizontalOverflow == b.horizontalOverflow
            && a.generationExtents == b.generationExtents && a.pivot == b.pivot && a.color == b.color;

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            settings.horizontalOverflow = HorizontalWrapMode.Overflow;
            settings.resizeTextForBestFit = false;
            var lines = WrapLines(str ?? "", settings, settings.fontSize, float.PositiveInfinity);
            float w = 0f;
            foreach (var l in lines) w = Math.Max(w, l.width);
            return w;
        }
        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            settings.resizeTextForBestFit = false;
            float wrapWidth = settings.horizontalOverflow == HorizontalWrapMode.Wrap && settings.generationExtents.x > 0f ? settings.generationExtents.x : float.PositiveInfinity;
            var lines = WrapLines(str ?? "", settings, settings.fontSize, wrapWidth);
            return lines.Count * LineHeight(settings, settings.fontSize);
        }

        // ---- layout model -----------------------------------------------------------------------
        internal static float GlyphWidth(char c, int fontSize, FontStyle style)
        {
            float em;
            if (c == ' ' || c == '\t') em = c == '\t' ? 1.1f : 0.28f;
            else if (c == '\n' || c == '\r' || char.IsControl(c)) em = 0f;
            else if (IsWide(c)) em = 1f;
            else em = 0.55f;
            if (style == FontStyle.Bold || style == FontStyle.BoldAndItalic) em *= 1.05f;
            return em * fontSize;
        }
        static bool IsWide(char c) => (c >= 0x1100 && c <= 0x11FF) || (c >= 0x2E80 && c <= 0xA4CF) || (c >= 0xAC00 && c <= 0xD7A3) || (c >= 0xF900 && c <= 0xFAFF) || (c >= 0xFE30 && c <= 0xFE4F) || (c >= 0xFF00 && c <= 0xFF60) || (c >= 0xFFE0 && c <= 0xFFE6);
        static bool CanBreakAfter(char c) => c == ' ' || c == '\t' || c == '-' || IsWide(c);
        internal static float LineHeight(TextGenerationSettings s, int size) => size * 1.15f * (s.lineSpacing == 0f ? 1f : s.lineSpacing);

        /// <summary>Marks which characters belong to rich-text tags (they take no room).</summary>
        internal static bool[] TagMask(string str, bool richText)
        {
            var mask = new bool[str.Length];
            if (!richText) return mask;
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] != '<') continue;
                int close = str.IndexOf('>', i + 1);
                if (close < 0) break;
                string tag = str.Substring(i + 1, close - i - 1).TrimStart('/').ToLowerInvariant();
                // A quad tag takes no width here, while Unity puts an image quad of the tag's size
                // in its place.
                if (tag == "b" || tag == "i" || tag.StartsWith("color") || tag.StartsWith("size") || tag.StartsWith("material") || tag.StartsWith("quad"))
                {
                    for (int k = i; k <= close; k++) mask[k] = true;
                    i = close;
                }
            }
            return mask;
        }

        internal struct Line { public int start, end; public float width; }

        static List<Line> WrapLines(string str, TextGenerationSettings s, int size, float wrapWidth)
        {
            var mask = TagMask(str, s.richText);
            var lines = new List<Line>();
            int start = 0;
            float width = 0f;
            int lastBreak = -1; float widthAtBreak = 0f;
            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                if (c == '\n') { lines.Add(new Line { start = start, end = i, width = width }); start = i + 1; width = 0f; lastBreak = -1; continue; }
                float w = mask[i] ? 0f : GlyphWidth(c, size, s.fontStyle);
                if (width + w > wrapWidth && width > 0f && c != ' ')
                {
                    if (lastBreak >= start)
                    {
                        lines.Add(new Line { start = start, end = lastBreak + 1, width = widthAtBreak });
                        start = lastBreak + 1;
                        width = 0f;
                        for (int k = start; k < i; k++) width += mask[k] ? 0f : GlyphWidth(str[k], size, s.fontStyle);
                    }
                    else { lines.Add(new Line { start = start, end = i, width = width }); start = i; width = 0f; }
                    lastBreak = -1;
                }
                width += w;
                if (!mask[i] && CanBreakAfter(c)) { lastBreak = i; widthAtBreak = c == ' ' ? width - w : width; }
            }
            lines.Add(new Line { start = start, end = str.Length, width = width });
            return lines;
        }

        static int BestFit(string str, TextGenerationSettings s)
        {
            int lo = Math.Max(1, s.resizeTextMinSize), hi = Math.Max(lo, s.resizeTextMaxSize);
            Vector2 ext = s.generationExtents;
            for (int size = hi; size > lo; size--)
            {
                float wrap = s.horizontalOverflow == HorizontalWrapMode.Wrap && ext.x > 0f ? ext.x : float.PositiveInfinity;
                var lines = WrapLines(str, s, size, wrap);
                float h = lines.Count * LineHeight(s, size), w = 0f;
                foreach (var l in lines) w = Math.Max(w, l.width);
                bool fitsH = s.verticalOverflow == VerticalWrapMode.Overflow || ext.y <= 0f || h <= ext.y;
                bool fitsW = ext.x <= 0f || w <= ext.x;
                if (fitsH && fitsW) return size;
            }
            return lo;
        }

        static void Layout(string str, TextGenerationSettings s, int size, List<UICharInfo> chars, List<UILineInfo> lineInfos, out Rect extents)
        {
            chars.Clear(); lineInfos.Clear();
            Vector2 ext = s.generationExtents;
            float wrap = s.horizontalOverflow == HorizontalWrapMode.Wrap && ext.x > 0f ? ext.x : float.PositiveInfinity;
            var lines = WrapLines(str, s, size, wrap);
            float lineH = LineHeight(s, size);
            if (s.verticalOverflow == VerticalWrapMode.Truncate && ext.y > 0f && !s.generateOutOfBounds)
            {
                int fit = Math.Max(1, (int)Math.Floor(ext.y / lineH + 1e-4f));
                if (lines.Count > fit) lines.RemoveRange(fit, lines.Count - fit);
            }
            var mask = TagMask(str, s.richText);
            float xMin = -s.pivot.x * ext.x, yMax = (1f - s.pivot.y) * ext.y;
            int col = (int)s.textAnchor % 3, row = (int)s.textAnchor / 3;
            float blockH = lines.Count * lineH;
            float top = row == 0 ? yMax : row == 1 ? yMax - (ext.y - blockH) * 0.5f : yMax - ext.y + blockH;
            float minX = float.PositiveInfinity, maxX = float.NegativeInfinity;
            for (int li = 0; li < lines.Count; li++)
            {
                var line = lines[li];
                float x = col == 0 ? xMin : col == 1 ? xMin + (ext.x - line.width) * 0.5f : xMin + ext.x - line.width;
                float y = top - li * lineH;
                lineInfos.Add(new UILineInfo { startCharIdx = chars.Count, height = Mathf.RoundToInt(lineH), topY = y, leading = lineH - size });
                minX = Math.Min(minX, x); maxX = Math.Max(maxX, x + line.width);
                int end = li + 1 < lines.Count ? lines[li + 1].start : str.Length;
                for (int i = line.start; i < end; i++)
                {
                    float w = mask[i] || i >= line.end ? 0f : GlyphWidth(str[i], size, s.fontStyle);
                    chars.Add(new UICharInfo { cursorPos = new Vector2(x, y), charWidth = w });
                    x += w;
                }
                if (li + 1 == lines.Count) chars.Add(new UICharInfo { cursorPos = new Vector2(x, y), charWidth = 0f });
            }
            if (lines.Count == 0) { minX = maxX = xMin; }
            extents = new Rect(minX, top - blockH, maxX - minX, blockH);
        }
    }

    /// <summary>Space around the inside of a rectangle (layout group padding).</summary>
    [Serializable]
    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
        public int horizontal => left + right;
        public int vertical => top + bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public override string ToString() => "RectOffset (l:" + left + " r:" + right + " t:" + top + " b:" + bottom + ")";
    }
}
