// Stand-in for the engine's art assets: blank placeholders that hold the values set on them.
using System;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444, RGB24, RGBA32, ARGB32, RGB565 = 7, R16 = 9, DXT1, DXT5 = 12, RGBA4444, BGRA32 }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        Color[] m_pixels;
        OwnerMark pixelsOwner;
        /// <summary>The pixels, copied on first write by a copy of this texture (Instantiate copies fields by reference).</summary>
        Color[] pixels { get => m_pixels; set { m_pixels = value; pixelsOwner = new OwnerMark(this); } }
        Color[] Writable { get { if (!OwnerMark.Is(pixelsOwner, this)) pixels = (Color[])m_pixels.Clone(); return m_pixels; } }
        internal TextureFormat format { get; private set; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        /// <summary>
        /// The mipChain argument is ignored here, so the texture has no mipmap levels, unlike
        /// Unity, which builds a mip chain when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width; this.height = height; this.format = format;
            pixels = new Color[Math.Max(1, width * height)];
        }
        internal Texture2D() : this(1, 1) { }
        public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4); var px = t.Writable; for (int i = 0; i < px.Length; i++) px[i] = Color.white; return t; } }
        public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) Writable[y * width + x] = c; }
        /// <summary>
        /// Apply does nothing in this stub, whereas Unity uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }
}

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; } = new Texture2D(1, 1);
        public Rect rect { get; internal set; } = new Rect(0, 0, 1, 1);
        public Rect textureRect => rect;
        internal Vector2 pivot { get; set; }
        public float pixelsPerUnit { get; internal set; } = 100f;
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));
        public Vector4 border { get; internal set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        internal static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
    }

    public class Shader : Object
    {
        /// <summary>
        /// In this stub Find returns a new shader for any name, unlike Unity, which returns null
        /// when no shader has that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        Owned<System.Collections.Generic.Dictionary<string, object>> m_props;
        /// <summary>The property values, copied on first use by a copy of this material (Instantiate copies fields by reference).</summary>
        System.Collections.Generic.Dictionary<string, object> props => Owned<System.Collections.Generic.Dictionary<string, object>>.Get(ref m_props, this,
            () => new System.Collections.Generic.Dictionary<string, object>(), d => new System.Collections.Generic.Dictionary<string, object>(d));
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source) { shader = source.shader; name = source.name; foreach (var kv in source.props) props[kv.Key] = kv.Value; }
        internal Material() { }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public void SetFloat(string name, float value) => props[name] = value;
        public void SetColor(string name, Color value) => props[name] = value;
        internal Color GetColor(string name) => props.TryGetValue(name, out var v) && v is Color c ? c : Color.white;
        internal void SetTexture(string name, Texture value) => props[name] = value;
        internal Texture GetTexture(string name) => props.TryGetValue(name, out var v) ? v as Texture : null;
    }

    public class Font : Object
    {
        internal Font() { }
        public Font(string name) { this.name = name; }
        public Material material { get; set; }
        /// <summary>
        /// This stub always reports true, whereas Unity reports false for fonts that are not
        /// dynamic.
        /// </summary>
        public bool dynamic => true;
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname);
    }
}
