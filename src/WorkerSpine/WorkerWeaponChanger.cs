/*
 * Holds left and right weapon slot settings for a skeletal character and caches its
 * SkeletonAnimator and Animator in Start. Apply takes the skeleton from the cached animator, gives
 * it its own copy of its skin including mesh attachments, and looks up the index of the right-hand
 * weapon slot.
 */
using UnityEngine;

namespace WorkerSpine
{
    [System.Serializable]
    public class WeaponChangeData
    {
        [Spine.Unity.SpineSlot]                        public string slot;
        [Spine.Unity.SpineAttachment]
                                                       public string attachmentName;
        public Sprite sprite;
    }

    public class WorkerWeaponChanger : MonoBehaviour
    {
        [System.NonSerialized] public Spine.Unity.SkeletonAnimator skeletonAnimator;
        [System.NonSerialized] public Animator animator;
        public WeaponChangeData left;
        public WeaponChangeData right;

        public Sprite CurrentWeapon;

        void Start()
        {
            skeletonAnimator = GetComponent<Spine.Unity.SkeletonAnimator>();
            animator = GetComponent<Animator>();
        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Start must run before this, because skeletonAnimator is set only there.
        /// </summary>
        public void Apply()
        {
            var skeleton = skeletonAnimator.Skeleton;



            var skin = Spine.Unity.Modules.AttachmentTools.SkinUtilities.UnshareSkin(skeleton, includeMeshAttachments: true);

            int slotIndex = skeleton.FindSlotIndex(right.slot);
        }
    }
}
