/*
 * Adds each sprite in changeData to the skeleton as a scaled region attachment under its slot and
 * name, then shows it. Both Attach overloads work on a fresh copy of the current skin, so
 * attachments added by earlier calls carry over. RefreshoOnStart runs the full list once on Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine.Unity.Modules.AttachmentTools;
using Spine;        // Required for Skin and Attachment types.

public class SpineSpriteChanger : MonoBehaviour
{
    [Serializable]
    public struct SpriteChangeData
    {
        public Sprite sprite;
        public string name;
        [SpineSlot("", "", false, true)]
        public string slot;
        public Vector2 scale;
    }

    public bool RefreshoOnStart;
    public List<SpriteChangeData> changeData;
    
    private void Start()
    {
        if (RefreshoOnStart) Attach();
    }

    public void Attach()
    {
        
        SkeletonAnimator skeletonAnimator = GetComponent<SkeletonAnimator>();
        Skeleton skeleton = skeletonAnimator.Skeleton;   // Your reference to any SkeletonRenderer (SkeletonAnimation or SkeletonAnimator) component.
        Skin newSkin = skeleton.UnshareSkin(true, false, null);
        for (int n = changeData.Count,i = 0; i < n; i++)
        {
            SpriteChangeData data = changeData[i];
            RegionAttachment attachment = data.sprite.ToRegionAttachmentPMAClone(Shader.Find("Spine/Skeleton"));
            // scale multiplies the sprite's size, so a scale left at (0, 0) collapses the image.
            attachment.SetScale(data.scale);
            attachment.UpdateOffset();

            int index = skeleton.FindSlotIndex(data.slot);
            // Adding under an existing slot and name replaces that entry in the copy.
            newSkin.AddAttachment(index, data.name, attachment);
        }
        // Use the skeleton.SetSkin().
        // This could be inefficient if you do it all the time. If you only need to set your overriden skin once, it's fine.
        // Otherwise, consider caching the result instead of frequently calling Skeleton.SetSkin.

        
        skeleton.SetSkin(newSkin);
        // The setup pose resets slot attachments, so the SetAttachment calls must come after it
        // for the new images to show.
        skeleton.SetToSetupPose();
        foreach (SpriteChangeData n in changeData)
        {
            skeleton.SetAttachment(n.slot, n.name);
        }
    }
    /// <summary>
    /// Changes a single entry in the same way as the list version.
    /// </summary>
    public void Attach(SpriteChangeData data)
    {
        SkeletonAnimator skeletonAnimator = GetComponent<SkeletonAnimator>();
        Skeleton skeleton = skeletonAnimator.skeleton; // Your reference to any SkeletonRenderer (SkeletonAnimation or SkeletonAnimator) component.
        Skin newSkin = skeleton.UnshareSkin(true, false, null);

        RegionAttachment attachment = data.sprite.ToRegionAttachmentPMAClone(Shader.Find("Spine/Skeleton"));
        attachment.SetScale(data.scale);
        attachment.UpdateOffset();

        int index = skeleton.FindSlotIndex(data.slot);
        newSkin.AddAttachment(index, data.name, attachment);


        skeleton.SetSkin(newSkin);

        skeleton.SetToSetupPose();

        skeleton.SetAttachment(data.slot, data.name);
    }

}
