// Stand-in for the Spine runtime: skeleton data and the skeleton's bones, slots and skins.
// There are no skeleton files here, so every SkeletonData starts empty and is built on demand:
// Skeleton.FindBone/FindBoneIndex/FindSlot/FindSlotIndex, SetSkin(name) and GetAttachment
// create the named bone (under the root bone), slot (on the root bone), skin or region attachment
// (in the default skin) when it is missing, because the callers expect it to exist.
// SkeletonData.Find* only finds. Every skeleton sharing the data sees what was added. A slot with
// no setup attachment takes the first one SetAttachment shows in it as its setup attachment.
using System;
using System.Collections.Generic;

namespace Spine
{
    internal class BoneData
    {
        internal int Index { get; }
        internal string Name { get; }
        internal BoneData Parent { get; }
        internal float X, Y, Rotation, ScaleX = 1f, ScaleY = 1f;
        internal BoneData(int index, string name, BoneData parent) { Index = index; Name = name; Parent = parent; }
        public override string ToString() => Name;
    }

    internal class SlotData
    {
        internal int Index { get; }
        internal string Name { get; }
        internal BoneData BoneData { get; }
        internal string AttachmentName { get; set; }
        internal float R = 1f, G = 1f, B = 1f, A = 1f;
        internal SlotData(int index, string name, BoneData boneData) { Index = index; Name = name; BoneData = boneData; }
        public override string ToString() => Name;
    }

    public class SkeletonData
    {
        internal string Name { get; set; }
        internal List<BoneData> Bones { get; } = new List<BoneData>();
        internal List<SlotData> Slots { get; } = new List<SlotData>();
        internal List<Skin> Skins { get; } = new List<Skin>();
        public Skin DefaultSkin { get; set; }
        internal List<Animation> Animations { get; } = new List<Animation>();

        public SkeletonData(string name = "") { Name = name; DefaultSkin = new Skin("default"); Skins.Add(DefaultSkin); }

        internal BoneData FindBone(string name) => Bones.Find(b => b.Name == name);
        internal SlotData FindSlot(string name) => Slots.Find(s => s.Name == name);
        public Animation FindAnimation(string name) => Animations.Find(a => a.Name == name);

        // ---- building on demand ----
        internal BoneData GetOrAddBone(string name)
        {
            var b = FindBone(name);
            if (b != null) return b;
            var root = Bones.Count > 0 ? Bones[0] : null;
            if (root == null && name != "root") { root = new BoneData(0, "root", null); Bones.Add(root); }
            b = new BoneData(Bones.Count, name, root);
            Bones.Add(b);
            return b;
        }
        internal SlotData GetOrAddSlot(string name)
        {
            var s = FindSlot(name);
            if (s != null) return s;
            s = new SlotData(Slots.Count, name, GetOrAddBone(Bones.Count > 0 ? Bones[0].Name : "root"));
            Slots.Add(s);
            return s;
        }
        internal Animation GetOrAddAnimation(string name)
        {
            var a = FindAnimation(name);
            if (a == null) Animations.Add(a = new Animation(name, Animation.DefaultDuration));
            return a;
        }
        public override string ToString() => Name;
    }

    public class Bone
    {
        internal BoneData Data { get; }
        public Skeleton Skeleton { get; }
        internal Bone Parent { get; }
        /// <summary>Local transform (the callers read the lower-case fields too).</summary>
        public float x, y, rotation, scaleX = 1f, scaleY = 1f;
        /// <summary>World transform in skeleton space, set by UpdateWorldTransform: [a b; c d] plus (WorldX, WorldY).</summary>
        internal float A { get; private set; } = 1f;
        internal float B { get; private set; }
        internal float C { get; private set; }
        internal float D { get; private set; } = 1f;
        public float WorldX { get; private set; }
        public float WorldY { get; private set; }
        public float WorldRotationX => (float)(Math.Atan2(C, A) * 180.0 / Math.PI);

        internal Bone(BoneData data, Skeleton skeleton, Bone parent)
        {
            Data = data; Skeleton = skeleton; Parent = parent;
            SetToSetupPose();
        }
        internal void SetToSetupPose() { x = Data.X; y = Data.Y; rotation = Data.Rotation; scaleX = Data.ScaleX; scaleY = Data.ScaleY; }

        internal void UpdateWorldTransform()
        {
            double r = rotation * Math.PI / 180.0;
            float la = (float)Math.Cos(r) * scaleX, lb = -(float)Math.Sin(r) * scaleY, lc = (float)Math.Sin(r) * scaleX, ld = (float)Math.Cos(r) * scaleY;
            if (Parent == null) { A = la; B = lb; C = lc; D = ld; WorldX = x; WorldY = y; return; }
            var p = Parent;
            WorldX = p.A * x + p.B * y + p.WorldX;
            WorldY = p.C * x + p.D * y + p.WorldY;
            A = p.A * la + p.B * lc; B = p.A * lb + p.B * ld;
            C = p.C * la + p.D * lc; D = p.C * lb + p.D * ld;
        }
        public override string ToString() => Data.Name;
    }

    public class Slot
    {
        Attachment attachment;
        internal SlotData Data { get; }
        public Bone Bone { get; }
        internal Skeleton Skeleton => Bone.Skeleton;
        internal float R, G, B, A;
        public Attachment Attachment
        {
            get => attachment;
            set => attachment = value;
        }

        internal Slot(SlotData data, Bone bone) { Data = data; Bone = bone; SetToSetupPose(); }
        internal void SetToSetupPose()
        {
            R = Data.R; G = Data.G; B = Data.B; A = Data.A;
            Attachment = Data.AttachmentName == null ? null : Skeleton.GetAttachment(Data.Index, Data.AttachmentName);
        }
        public override string ToString() => Data.Name;
    }

    public class Skeleton
    {
        public SkeletonData Data { get; }
        internal List<Bone> Bones { get; } = new List<Bone>();
        internal List<Slot> Slots { get; } = new List<Slot>();
        public Skin Skin { get; set; }
        internal float Time { get; set; }

        public Skeleton(SkeletonData data)
        {
            Data = data ?? throw new ArgumentNullException(nameof(data));
            Sync();
        }

        /// <summary>Gives this skeleton a bone and slot for each one the shared data has gained.</summary>
        void Sync()
        {
            while (Bones.Count < Data.Bones.Count)
            {
                var bd = Data.Bones[Bones.Count];
                Bones.Add(new Bone(bd, this, bd.Parent == null ? null : Bones[bd.Parent.Index]));
            }
            while (Slots.Count < Data.Slots.Count)
            {
                var sd = Data.Slots[Slots.Count];
                var slot = new Slot(sd, Bones[sd.BoneData.Index]);
                Slots.Add(slot);
            }
        }

        public Bone FindBone(string boneName)
        {
            if (boneName == null) throw new ArgumentNullException(nameof(boneName));
            var b = Bones.Find(x => x.Data.Name == boneName);
            if (b != null) return b;
            var data = Data.GetOrAddBone(boneName);
            Sync();
            return Bones[data.Index];
        }

        public Slot FindSlot(string slotName)
        {
            if (slotName == null) throw new ArgumentNullException(nameof(slotName));
            var s = Slots.Find(x => x.Data.Name == slotName);
            if (s != null) return s;
            var data = Data.GetOrAddSlot(slotName);
            Sync();
            return Slots[data.Index];
        }
        public int FindSlotIndex(string slotName) => FindSlot(slotName).Data.Index;


        /// <summary>Sets the skin. Slots showing an attachment of the old skin take the new skin's
        /// attachment of the same name; with no old skin, slots take their setup attachment from the new one.</summary>
        public void SetSkin(Skin newSkin)
        {
            if (newSkin != null)
            {
                foreach (var slot in Slots)
                {
                    string name = Skin != null ? Skin.FindName(slot.Data.Index, slot.Attachment) : slot.Data.AttachmentName;
                    var a = name == null ? null : newSkin.GetAttachment(slot.Data.Index, name);
                    if (a != null) slot.Attachment = a;
                }
            }
            Skin = newSkin;
        }


        /// <summary>The skin's attachment, else the default skin's; one neither has is created in the default skin as a region attachment.</summary>
        public Attachment GetAttachment(int slotIndex, string attachmentName)
        {
            if (attachmentName == null) throw new ArgumentNullException(nameof(attachmentName));
            var a = Skin?.GetAttachment(slotIndex, attachmentName) ?? Data.DefaultSkin?.GetAttachment(slotIndex, attachmentName);
            if (a == null && Data.DefaultSkin != null)
                Data.DefaultSkin.AddAttachment(slotIndex, attachmentName, a = new RegionAttachment(attachmentName));
            return a;
        }

        /// <summary>Shows the named attachment in the slot; a null name empties the slot.</summary>
        public void SetAttachment(string slotName, string attachmentName)
        {
            var slot = FindSlot(slotName);
            if (attachmentName != null && slot.Data.AttachmentName == null) slot.Data.AttachmentName = attachmentName;
            slot.Attachment = attachmentName == null ? null : GetAttachment(slot.Data.Index, attachmentName);
        }

        public void SetToSetupPose() { SetBonesToSetupPose(); SetSlotsToSetupPose(); }
        internal void SetBonesToSetupPose() { foreach (var b in Bones) b.SetToSetupPose(); }
        internal void SetSlotsToSetupPose() { foreach (var s in Slots) s.SetToSetupPose(); }
        public void UpdateWorldTransform() { foreach (var b in Bones) b.UpdateWorldTransform(); }
        public void Update(float delta) => Time += delta;
        public override string ToString() => Data.Name;
    }
}
