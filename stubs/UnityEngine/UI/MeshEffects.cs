// Stand-in for the engine's UI types: VertexHelper and the outline mesh effect.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Vertex and index lists of a UI mesh being built.</summary>
    public class VertexHelper : IDisposable
    {
        readonly List<UIVertex> m_Verts = new List<UIVertex>();
        readonly List<int> m_Indices = new List<int>();

        public VertexHelper() { }
        internal int currentVertCount => m_Verts.Count;
        public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }
        public void Dispose() => Clear();


        internal void AddVert(Vector3 position, Color32 color, Vector4 uv0, Vector4 uv1, Vector4 uv2, Vector4 uv3, Vector3 normal, Vector4 tangent) =>
            m_Verts.Add(new UIVertex { position = position, color = color, uv0 = uv0, uv1 = uv1, uv2 = uv2, uv3 = uv3, normal = normal, tangent = tangent });
        internal void AddVert(Vector3 position, Color32 color, Vector4 uv0, Vector4 uv1, Vector3 normal, Vector4 tangent) =>
            AddVert(position, color, uv0, uv1, Vector4.zero, Vector4.zero, normal, tangent);
        public void AddVert(Vector3 position, Color32 color, Vector4 uv0) =>
            AddVert(position, color, uv0, Vector4.zero, Vector3.back, new Vector4(1f, 0f, 0f, -1f));
        public void AddTriangle(int idx0, int idx1, int idx2) { m_Indices.Add(idx0); m_Indices.Add(idx1); m_Indices.Add(idx2); }
        internal void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            if (verts == null) return;
            int start = currentVertCount;
            m_Verts.AddRange(verts);
            for (int i = 0; i < verts.Count; i++) m_Indices.Add(start + i);
        }
        /// <summary>The mesh as a triangle list (three vertices per triangle).</summary>
        internal void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in m_Indices) stream.Add(m_Verts[i]);
        }
    }

    /// <summary>Adds copies of the mesh behind it in the four diagonal directions, offset by effectDistance, in effectColor.</summary>
    [ExecuteAlways]
    public class Outline : UIBehaviour, IMeshModifier
    {
        /// <summary>
        /// Unlike Unity, where Outline derives from Shadow and Shadow from BaseMeshEffect, this
        /// stub derives straight from UIBehaviour and keeps its own colour, distance and alpha
        /// fields, so code that treats an Outline as a Shadow or a BaseMeshEffect will not build
        /// against it.
        /// </summary>
        internal const float kMaxEffectDistance = 600f;
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField] bool m_UseGraphicAlpha = true;

        protected Outline() { }
        Graphic graphic => GetComponent<Graphic>();
        protected override void OnEnable() { base.OnEnable(); graphic?.SetVerticesDirty(); }
        protected override void OnDisable() { graphic?.SetVerticesDirty(); base.OnDisable(); }
        protected override void OnDidApplyAnimationProperties() { graphic?.SetVerticesDirty(); base.OnDidApplyAnimationProperties(); }
        public Color effectColor { get => m_EffectColor; set { m_EffectColor = value; graphic?.SetVerticesDirty(); } }
        internal Vector2 effectDistance
        {
            get => m_EffectDistance;
            set
            {
                value.x = Mathf.Clamp(value.x, -kMaxEffectDistance, kMaxEffectDistance);
                value.y = Mathf.Clamp(value.y, -kMaxEffectDistance, kMaxEffectDistance);
                m_EffectDistance = value;
                graphic?.SetVerticesDirty();
            }
        }

        void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            for (int i = start; i < end; i++)
            {
                var v = verts[i];
                verts.Add(v);
                v.position = v.position + new Vector3(x, y, 0f);
                Color32 c = color;
                if (m_UseGraphicAlpha) c.a = (byte)(c.a * verts[i].color.a / 255);
                v.color = c;
                verts[i] = v;
            }
        }

        public void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            var verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            int count = verts.Count;
            int start = 0, end = count;
            ApplyShadowZeroAlloc(verts, effectColor, start, end, effectDistance.x, effectDistance.y);
            start = end; end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, end, effectDistance.x, -effectDistance.y);
            start = end; end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, end, -effectDistance.x, effectDistance.y);
            start = end; end = verts.Count;
            ApplyShadowZeroAlloc(verts, effectColor, start, end, -effectDistance.x, -effectDistance.y);
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
    }

}
