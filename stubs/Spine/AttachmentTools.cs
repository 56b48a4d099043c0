// Stand-in for the Spine runtime: the attachment tools (skins of one's own, attachments made from
// sprites, clones, region swaps, repacking) and the colour extensions of Spine.Unity.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    internal static class SkeletonExtensions
    {
        public static void SetColor(this RegionAttachment a, Color c) { a.R = c.r; a.G = c.g; a.B = c.b; a.A = c.a; }
        public static void SetColor(this MeshAttachment a, Color c) { a.R = c.r; a.G = c.g; a.B = c.b; a.A = c.a; }
    }
}

namespace Spine.Unity.Modules.AttachmentTools
{
    public static class SkinUtilities
    {
        /// <summary>Gives the skeleton a skin of its own: a copy of its current skin (plus the default skin's entries when
        /// includeDefaultSkin), with copied attachments when unshareAttachments. The skeleton is set to it and it is returned.</summary>
        public static Skin UnshareSkin(this Skeleton skeleton, bool includeDefaultSkin = true, bool unshareAttachments = false,
            AnimationState state = null, bool includeMeshAttachments = true)
        {
            var skin = new Skin((skeleton.Skin?.Name ?? "default") + " clone");
            if (includeDefaultSkin && skeleton.Data.DefaultSkin != null) CopyInto(skeleton.Data.DefaultSkin, skin, unshareAttachments, includeMeshAttachments);
            if (skeleton.Skin != null) CopyInto(skeleton.Skin, skin, unshareAttachments, includeMeshAttachments);
            // The state argument is ignored in this stub: after setting the skin, the Spine-Unity
            // method resets the skeleton to its setup pose and reapplies the given AnimationState,
            // but nothing is reapplied here.
            skeleton.SetSkin(skin);
            return skin;
        }

        static void CopyInto(Skin from, Skin to, bool cloneAttachments, bool cloneMeshes)
        {
            foreach (var kv in from.Attachments)
                to.AddAttachment(kv.Key.Key, kv.Key.Value, cloneAttachments && (cloneMeshes || !(kv.Value is MeshAttachment)) ? kv.Value.GetClone(true) : kv.Value);
        }
    }

    internal static class AttachmentCloneExtensions
    {
        /// <summary>A copy of the attachment; a mesh copy made with cloneMeshesAsLinked keeps the original as its parent mesh.</summary>
        public static Attachment GetClone(this Attachment o, bool cloneMeshesAsLinked)
        {
            var copy = o.Copy();
            if (copy is MeshAttachment m && cloneMeshesAsLinked) m.ParentMesh = ((MeshAttachment)o).ParentMesh ?? (MeshAttachment)o;
            return copy;
        }

        /// <summary>Shows the region in a region or mesh attachment (its Path and RendererObject become the region's).</summary>
        public static void SetRegion(this Attachment attachment, AtlasRegion region, bool updateOffset = true)
        {
            if (region == null) throw new ArgumentNullException(nameof(region));
            switch (attachment)
            {
                case RegionAttachment r:
                    r.RendererObject = region; r.Path = region.name;
                    r.SetUVs(region.u, region.v, region.u2, region.v2);
                    if (updateOffset) r.UpdateOffset();
                    break;
                case MeshAttachment m:
                    m.RendererObject = region; m.Path = region.name;
                    // The mesh's UV coordinates are not recomputed after these region bounds are
                    // set, unlike Spine-Unity, whose mesh SetRegion updates the UVs from the new
                    // region.
                    m.RegionU = region.u; m.RegionV = region.v; m.RegionU2 = region.u2; m.RegionV2 = region.v2;
                    break;
            }
        }

        public static AtlasRegion GetRegion(this RegionAttachment attachment) => attachment.RendererObject as AtlasRegion;
        internal static AtlasRegion GetRegion(this MeshAttachment attachment) => attachment.RendererObject as AtlasRegion;
    }

    internal static class AttachmentRegionExtensions
    {
        public static void SetPositionOffset(this RegionAttachment a, float x, float y) { a.X = x; a.Y = y; }
        public static void SetScale(this RegionAttachment a, float x, float y) { a.ScaleX = x; a.ScaleY = y; }
        public static void SetScale(this RegionAttachment a, Vector2 scale) => a.SetScale(scale.x, scale.y);
    }

    internal static class AtlasUtilities
    {
        /// <summary>A region attachment showing the sprite from a premultiplied-alpha copy of its pixels, in a material
        /// with the shader. Its size is the sprite's in world units; the attachment is named after the sprite.</summary>
        public static RegionAttachment ToRegionAttachmentPMAClone(this Sprite sprite, Shader shader, TextureFormat textureFormat = TextureFormat.RGBA32,
            bool mipmaps = false, Material materialPropertySource = null)
        {
            if (sprite == null) throw new ArgumentNullException(nameof(sprite));
            var r = sprite.rect;
            int w = Math.Max(1, (int)r.width), h = Math.Max(1, (int)r.height);
            var tex = new Texture2D(w, h, textureFormat, mipmaps) { name = sprite.name + "-pma" };
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    var c = sprite.texture.GetPixel((int)r.x + x, (int)r.y + y);
                    tex.SetPixel(x, y, new Color(c.r * c.a, c.g * c.a, c.b * c.a, c.a));
                }
            tex.Apply();
            var material = materialPropertySource != null ? new Material(materialPropertySource) { shader = shader } : new Material(shader);
            material.mainTexture = tex;
            var region = new AtlasRegion
            {
                page = new AtlasPage { name = tex.name, rendererObject = material, width = w, height = h },
                name = sprite.name, width = w, height = h, originalWidth = w, originalHeight = h, u = 0f, v = 1f, u2 = 1f, v2 = 0f,
            };
            float ppu = sprite.pixelsPerUnit > 0f ? sprite.pixelsPerUnit : 100f;
            var attachment = new RegionAttachment(sprite.name ?? "sprite") { Width = w / ppu, Height = h / ppu };
            attachment.SetRegion(region);
            return attachment;
        }

        /// <summary>A copy of the skin whose region and mesh attachments draw from one new texture holding all their
        /// regions side by side (rows up to maxAtlasSize wide), in a new material with the shader.</summary>
        public static Skin GetRepackedSkin(this Skin o, string newName, Shader shader, out Material outputMaterial, out Texture2D outputTexture,
            int maxAtlasSize = 1024, int padding = 2, TextureFormat textureFormat = TextureFormat.RGBA32, bool mipmaps = false, Material materialPropertySource = null)
        {
            var skin = new Skin(newName);
            var placed = new Dictionary<AtlasRegion, (int x, int y, int width, int height)>();
            int cx = 0, cy = 0, rowH = 0, width = 1;
            foreach (var kv in o.Attachments)
            {
                var region = (kv.Value as RegionAttachment)?.GetRegion() ?? (kv.Value as MeshAttachment)?.GetRegion();
                if (region == null || placed.ContainsKey(region)) continue;
                // This stub fills rows left to right at fixed size. Spine-Unity instead packs the
                // region textures with Unity's Texture2D.PackTextures, which chooses its own
                // layout and can shrink regions to fit maxAtlasSize.
                if (cx > 0 && cx + region.width > maxAtlasSize) { cx = 0; cy += rowH + padding; rowH = 0; }
                placed[region] = (cx, cy, region.width, region.height);
                cx += region.width + padding; rowH = Math.Max(rowH, region.height); width = Math.Max(width, cx);
            }
            var tex = new Texture2D(Math.Min(width, maxAtlasSize), Math.Max(1, cy + rowH), textureFormat, mipmaps) { name = newName };
            outputMaterial = materialPropertySource != null ? new Material(materialPropertySource) { shader = shader } : new Material(shader);
            outputMaterial.name = newName;
            outputMaterial.mainTexture = tex;
            var page = new AtlasPage { name = newName, rendererObject = outputMaterial, width = tex.width, height = tex.height };
            var repacked = new Dictionary<AtlasRegion, AtlasRegion>();
            foreach (var p in placed)
            {
                var src = (p.Key.page?.rendererObject as Material)?.mainTexture as Texture2D;
                var at = p.Value;
                if (src != null)
                    for (int y = 0; y < at.height; y++)
                        for (int x = 0; x < at.width; x++)
                            tex.SetPixel(at.x + x, at.y + y, src.GetPixel(p.Key.x + x, p.Key.y + y));
                repacked[p.Key] = new AtlasRegion
                {
                    page = page, name = p.Key.name, x = at.x, y = at.y, width = at.width, height = at.height,
                    originalWidth = p.Key.originalWidth, originalHeight = p.Key.originalHeight,
                    u = at.x / (float)tex.width, v = (at.y + at.height) / (float)tex.height, u2 = (at.x + at.width) / (float)tex.width, v2 = at.y / (float)tex.height,
                };
            }
            tex.Apply();
            foreach (var kv in o.Attachments)
            {
                var region = (kv.Value as RegionAttachment)?.GetRegion() ?? (kv.Value as MeshAttachment)?.GetRegion();
                var a = kv.Value;
                if (region != null) { a = a.GetClone(true); a.SetRegion(repacked[region], false); }
                skin.AddAttachment(kv.Key.Key, kv.Key.Value, a);
            }
            outputTexture = tex;
            return skin;
        }
    }
}
