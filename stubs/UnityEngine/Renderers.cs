// Stand-in for the engine's renderers, meshes and sorting layers: components that hold their values; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{

    /// <summary>Copies a reference-held state on first use by a clone (Instantiate copies fields by reference).</summary>
    internal sealed class Owned<T> where T : class
    {
        internal object owner;
        internal T value;
        internal static T Get(ref Owned<T> slot, object self, Func<T> create, Func<T, T> copy)
        {
            if (slot == null) slot = new Owned<T> { owner = self, value = create() };
            else if (!ReferenceEquals(slot.owner, self)) slot = new Owned<T> { owner = self, value = copy(slot.value) };
            return slot.value;
        }
    }

    /// <summary>Marks which component made a copy of its own (a clone's copied mark names the original, so it copies again).</summary>
    internal sealed class OwnerMark
    {
        readonly object who;
        internal OwnerMark(object who) { this.who = who; }
        internal static bool Is(OwnerMark mark, object self) => mark != null && ReferenceEquals(mark.who, self);
    }

    public class Renderer : Component
    {
        Material[] m_materials = { new Material(Shader.Find("Sprites-Default")) };
        int m_layerId;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get => m_layerId; set => m_layerId = value; }
        public string sortingLayerName { get => SortingLayer.IDToName(m_layerId); set => m_layerId = SortingLayer.NameToID(value); }
        public Material sharedMaterial { get => m_materials.Length > 0 ? m_materials[0] : null; set { var m = m_materials.Length == 0 ? new Material[1] : (Material[])m_materials.Clone(); m[0] = value; m_materials = m; } }
        internal Material[] sharedMaterials { get => (Material[])m_materials.Clone(); set => m_materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        /// <summary>The renderer's own copy of its first material (made on first use, as the engine does).</summary>
        public Material material
        {
            get { var m = sharedMaterial; if (m != null && !OwnerMark.Is(materialOwner, this)) { m = new Material(m); m_materials = (Material[])m_materials.Clone(); m_materials[0] = m; materialOwner = new OwnerMark(this); } return m; }
            set { sharedMaterial = value; materialOwner = new OwnerMark(this); }
        }
        OwnerMark materialOwner;
        /// <summary>
        /// Reading gives copies of the shared materials here, while the engine's materials getter
        /// makes a per-renderer instance of each, as material does for the first.
        /// </summary>
        public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }
        /// <summary>
        /// A renderer with no override, such as MeshRenderer, gets a zero-size box at its position
        /// here, while the engine bounds its drawn geometry.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform != null ? transform.position : Vector3.zero, Vector3.zero);
        MaterialPropertyBlock block = new MaterialPropertyBlock();
    }

    internal class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public void Clear() => props.Clear();
        public void SetFloat(string name, float value) => props[name] = value;
        public void SetColor(string name, Color value) => props[name] = value;
        public void SetTexture(string name, Texture value) => props[name] = value;
        public float GetFloat(string name) => props.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public Color GetColor(string name) => props.TryGetValue(name, out var v) && v is Color c ? c : Color.clear;
        public Texture GetTexture(string name) => props.TryGetValue(name, out var v) ? v as Texture : null;
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; } = Vector2.one;
        public override Bounds bounds
        {
            get
            {
                if (sprite == null || transform == null) return base.bounds;
                Bounds b = sprite.bounds;
                Vector3 s = transform.lossyScale;
                // The box is the scaled sprite box placed at the transformed centre, with rotation
                // ignored; the engine's bounds enclose the rotated sprite.
                return new Bounds(transform.TransformPoint(b.center), new Vector3(Mathf.Abs(b.size.x * s.x), Mathf.Abs(b.size.y * s.y), Mathf.Abs(b.size.z * s.z)));
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        /// <summary>
        /// Empty here, so the mesh is left unchanged, while the engine fills it with the current
        /// skinned pose.
        /// </summary>
        public void BakeMesh(Mesh mesh) { }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_shared;
        OwnerMark owner;
        bool own => OwnerMark.Is(owner, this);
        /// <summary>The filter's own copy of its mesh (made on first use, as the engine does).</summary>
        public Mesh mesh
        {
            get
            {
                if (m_shared == null) { m_shared = new Mesh(); owner = new OwnerMark(this); }
                else if (!own) { m_shared = Object.Instantiate(m_shared); owner = new OwnerMark(this); }
                return m_shared;
            }
            set { m_shared = value; owner = new OwnerMark(this); }
        }
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_vertices = new Vector3[0];
        Vector3[] m_normals = new Vector3[0];
        Vector4[] m_tangents = new Vector4[0];
        Vector2[] m_uv = new Vector2[0], m_uv2 = new Vector2[0];
        Color[] m_colors = new Color[0];
        int[] m_triangles = new int[0];
        static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();

        public Mesh() { name = ""; }
        public Vector3[] vertices { get => Copy(m_vertices); set => m_vertices = Copy(value); }
        public Vector2[] uv { get => Copy(m_uv); set => m_uv = Copy(value); }
        internal Vector2[] uv2 { get => Copy(m_uv2); set => m_uv2 = Copy(value); }
        public Color[] colors { get => Copy(m_colors); set => m_colors = Copy(value); }
        public int[] triangles { get => Copy(m_triangles); set => m_triangles = Copy(value); }
        public void Clear() => Clear(true);
        internal void Clear(bool keepVertexLayout)
        {
            m_vertices = new Vector3[0]; m_normals = new Vector3[0]; m_tangents = new Vector4[0];
            m_uv = new Vector2[0]; m_uv2 = new Vector2[0]; m_colors = new Color[0]; m_triangles = new int[0];
        }
    }

    public class LineRenderer : Renderer
    {
        Owned<List<Vector3>> m_points;
        List<Vector3> Points => Owned<List<Vector3>>.Get(ref m_points, this, () => new List<Vector3> { Vector3.zero, Vector3.zero }, p => new List<Vector3>(p));
        public void SetPosition(int index, Vector3 position) { var p = Points; if (index >= 0 && index < p.Count) p[index] = position; }
        public Vector3 GetPosition(int index) { var p = Points; return index >= 0 && index < p.Count ? p[index] : Vector3.zero; }
    }



    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public TextAnchor anchor { get; set; }
        public Color color { get; set; } = Color.white;
    }

    /// <summary>The project's sorting layers: "Default" (id 0) and any name asked for, each given an id in order of first use
    /// (the player may declare them in order with <see cref="Define"/>).</summary>
    public struct SortingLayer
    {
        static readonly List<string> names = new List<string> { "Default" };
        readonly int m_id;
        SortingLayer(int id) { m_id = id; }
        public static int NameToID(string name)
        {
            if (string.IsNullOrEmpty(name)) return 0;
            int i = names.IndexOf(name);
            // An unseen name is appended here and ids are list positions, while the engine's
            // sorting layer ids are unique numbers kept apart from layer order.
            if (i < 0) { names.Add(name); i = names.Count - 1; }
            return i;
        }
        internal static string IDToName(int id) => id >= 0 && id < names.Count ? names[id] : "<unknown layer>";
    }

    public class RenderTexture : Texture
    {
        internal int depth { get; set; }
        bool created;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        internal RenderTexture() : this(256, 256, 24) { }
        public void Release() => created = false;
    }

    /// <summary>A movie that plays for <see cref="duration"/> seconds of game time once started (nothing is decoded).</summary>
    public sealed class MovieTexture : Texture
    {
        float startedAt = -1f, pausedAt = -1f;
        public float duration { get; set; } = 1f;
        internal bool loop { get; set; }
        public bool isPlaying
        {
            get
            {
                if (startedAt < 0f || pausedAt >= 0f) return false;
                if (!loop && Time.time - startedAt >= duration) { startedAt = -1f; return false; }
                return true;
            }
        }
        public void Play() { if (pausedAt >= 0f) { startedAt += Time.time - pausedAt; pausedAt = -1f; } else if (startedAt < 0f) startedAt = Time.time; }
    }
}
