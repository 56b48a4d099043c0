/*
 * Replaces the images on two skeleton slots, the sword and the gauge, with given sprites. Apply
 * copies the current skin and builds an attachment from each sprite into that copy, keeping the
 * placement of the old attachment. It then applies the skin and resets to the setup pose.
 */
using System;
using UnityEngine;
using Spine.Unity;
using Spine.Unity.Modules.AttachmentTools;
using Spine;        // Required for Skin and Attachment types.

namespace Rabbit
{
    /// <summary>
    /// The slot and attachment name are picked in the inspector; the sprite is overwritten by each
    /// Apply.
    /// </summary>
    [Serializable]
    public class SpineChangeData
    {
        [SpineSlot("", "", false, true)]
        public string slot;

        [SpineAttachment(true, false, false, "", "", "", true)]
        public string attachmentName;

        [Header("Assigned")]
        public Sprite sprite;

        [NonSerialized]
        internal Material createdMaterial;
    }

    [RequireComponent(typeof(SkeletonAnimator), typeof(Animator))]
    public class RabbitSpriteSetter : MonoBehaviour
    {
        public SpineChangeData sword;
        public SpineChangeData gauge;

        SkeletonAnimator skeletonAnimator { get { return GetComponent<SkeletonAnimator>(); } }
        Animator animator { get { return GetComponent<Animator>(); } }
        Skeleton skeleton { get { return skeletonAnimator.Skeleton; } }

        void Start()
        {

        }

        void Update()
        {

        }

        void OnDestroy()
        {
            ReleaseCreated(sword);
            ReleaseCreated(gauge);
        }

        private static void ReleaseCreated(SpineChangeData data)
        {
            if (data == null || data.createdMaterial == null) return;
            if (data.createdMaterial.mainTexture != null) Destroy(data.createdMaterial.mainTexture);
            Destroy(data.createdMaterial);
            data.createdMaterial = null;
        }

        public void Apply(Sprite swordSprite, Sprite gaugeSprite)
        {
            Skeleton skeleton = this.skeleton;
            // Makes a per-instance copy of the current skin with the default skin's entries
            // included, so changes don't touch other skeletons that share the data.
            Skin newSkin = skeleton.UnshareSkin(true, false, null);
            sword.sprite = swordSprite;
            gauge.sprite = gaugeSprite;

            ChangeSpineSprite(skeleton, newSkin, sword);
            ChangeSpineSprite(skeleton, newSkin, gauge);
            
            
            skeleton.SetSkin(newSkin);
            // Resets bones and slots so the slots pick up the new skin's attachments.
            skeleton.SetToSetupPose();
        }
        private void ChangeSpineSprite(Skeleton skeleton, Skin newSkin, SpineChangeData data)
        {
            int slotIndex = -1;
            slotIndex = skeleton.FindSlotIndex(data.slot);
            // A null sprite leaves that slot unchanged.
            if (data.sprite == null)
            {
                Debug.Log(data.slot + " sprite is null");
                return;
            }
            // Builds a premultiplied-alpha RGBA32 texture copy of the sprite as a region
            // attachment.
            RegionAttachment newRegion = data.sprite.ToRegionAttachmentPMAClone(Shader.Find("Spine/Skeleton"), TextureFormat.RGBA32, true);
            ReleaseCreated(data);
            data.createdMaterial = newRegion.GetRegion().page.rendererObject as Material;
            Attachment old = skeleton.GetAttachment(slotIndex, data.attachmentName);
            // A region attachment is replaced outright. Its rotation, offset and scale are copied
            // so the new image sits where the old one did, and UpdateOffset recomputes the corners
            // from those values.
            if (old is RegionAttachment)
            {
                RegionAttachment oldRegion = old as RegionAttachment;
                newRegion.Rotation = oldRegion.Rotation;
                newRegion.SetPositionOffset(oldRegion.X, oldRegion.Y);
                newRegion.SetScale(oldRegion.ScaleX, oldRegion.ScaleY);
                newRegion.UpdateOffset();

                try
                {
                    newSkin.AddAttachment(slotIndex, data.attachmentName, newRegion);
                }
                catch(Exception e)
                {
                    Debug.LogError(e);
                }
            }
            else
            {
                // Other kinds of attachment, such as meshes, keep their shape and only swap in the
                // sprite's region. Meshes are also tinted white.
                MeshAttachment mesh = null;
                Attachment clone = newSkin.GetAttachment(slotIndex, data.attachmentName).GetClone(true);
                clone.SetRegion(newRegion.GetRegion(), true);
                if (clone is MeshAttachment)
                {
                    mesh = clone as MeshAttachment;
                    mesh.SetColor(Color.white);
                }
                try
                {
                    newSkin.AddAttachment(slotIndex, data.attachmentName, clone);
                }
                catch(Exception e)
                {
                    Debug.Log(e);
                }
            }

            try
            {
                skeleton.SetAttachment(data.slot, data.attachmentName);
            }
            catch(Exception e)
            {
                Debug.Log(e);
            }
        }

    }
}
