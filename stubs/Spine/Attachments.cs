// Stand-in for the Spine runtime: skins, attachments and atlas regions (plain data, no rendering).
using System;
using System.Collections.Generic;

namespace Spine
{
    public class AtlasPage
    {
        public string name;
        public object rendererObject;
        public int width, height;
    }

    public class AtlasRegion
    {
        public AtlasPage page;
        public string name;
        public int x, y, width, height, originalWidth, originalHeight;
        public float u, v, u2, v2;
    }

    public abstract class Attachment
    {
        internal string Name { get; }
        protected Attachment(string name) { Name = name ?? throw new ArgumentNullException(nameof(name)); }
        /// <summary>A copy of this attachment with its own values.</summary>
        internal Attachment Copy() => (Attachment)MemberwiseClone();
        public override string ToString() => Name;
    }

    /// <summary>An image drawn with an atlas region (RendererObject), placed and sized in bone space.</summary>
    public class RegionAttachment : Attachment
    {
        /// <summary>Placement in bone space (the callers read the lower-case fields too).</summary>
        public float x, y, rotation, scaleX = 1f, scaleY = 1f, width, height;
        public float X { get => x; set => x = value; }
        public float Y { get => y; set => y = value; }
        public float Rotation { get => rotation; set => rotation = value; }
        public float ScaleX { get => scaleX; set => scaleX = value; }
        public float ScaleY { get => scaleY; set => scaleY = value; }
        public float Width { get => width; set => width = value; }
        public float Height { get => height; set => height = value; }
        public float R = 1f, G = 1f, B = 1f, A = 1f;
        public string Path { get; set; }
        public object RendererObject { get; set; }
        /// <summary>The four corners (x, y pairs) in bone space, set by UpdateOffset.</summary>
        internal float[] Offset { get; private set; } = new float[8];
        internal float[] UVs { get; private set; } = { 0, 1, 0, 0, 1, 0, 1, 1 };

        public RegionAttachment(string name) : base(name) { Path = name; }

        /// <summary>Recomputes the corners from the size, scale, rotation and position.</summary>
        public void UpdateOffset()
        {
            float hw = Width * ScaleX / 2f, hh = Height * ScaleY / 2f;
            double r = Rotation * Math.PI / 180.0;
            float cos = (float)Math.Cos(r), sin = (float)Math.Sin(r);
            float[] lx = { -hw, -hw, hw, hw }, ly = { -hh, hh, hh, -hh };
            var o = new float[8];
            for (int i = 0; i < 4; i++)
            {
                o[i * 2] = X + lx[i] * cos - ly[i] * sin;
                o[i * 2 + 1] = Y + lx[i] * sin + ly[i] * cos;
            }
            Offset = o;
        }
        internal void SetUVs(float u, float v, float u2, float v2) => UVs = new[] { u, v2, u, v, u2, v, u2, v2 };
    }

    /// <summary>A mesh drawn with an atlas region (RendererObject); its vertices are not kept here.</summary>
    public class MeshAttachment : Attachment
    {
        public float R = 1f, G = 1f, B = 1f, A = 1f;
        public string Path { get; set; }
        public object RendererObject { get; set; }
        internal MeshAttachment(string name) : base(name) { Path = name; }
        public float RegionU, RegionV, RegionU2, RegionV2;
        public MeshAttachment ParentMesh { get; set; }

    }

    public class Skin
    {
        readonly Dictionary<KeyValuePair<int, string>, Attachment> attachments = new Dictionary<KeyValuePair<int, string>, Attachment>();
        public string Name { get; }
        /// <summary>Every entry: (slot index, attachment name) to attachment.</summary>
        public Dictionary<KeyValuePair<int, string>, Attachment> Attachments => attachments;

        public Skin(string name) { Name = name ?? throw new ArgumentNullException(nameof(name)); }

        public void AddAttachment(int slotIndex, string name, Attachment attachment)
        {
            if (attachment == null) throw new ArgumentNullException(nameof(attachment));
            attachments[new KeyValuePair<int, string>(slotIndex, name)] = attachment;
        }
        public Attachment GetAttachment(int slotIndex, string name)
            => attachments.TryGetValue(new KeyValuePair<int, string>(slotIndex, name), out var a) ? a : null;

        /// <summary>The name under which this skin holds the attachment in the slot, or null.</summary>
        public string FindName(int slotIndex, Attachment attachment)
        {
            if (attachment == null) return null;
            foreach (var kv in attachments) if (kv.Key.Key == slotIndex && kv.Value == attachment) return kv.Key.Value;
            return null;
        }
        public override string ToString() => Name;
    }
}
