/*
 * Swaps images on a Spine skeleton at runtime by building new attachments from Unity sprites.
 * Every apply clones the current skin and writes replacement attachments into the clone. It then
 * optionally repacks the clone into a fresh atlas texture and material, sets it on the skeleton
 * and resets to the setup pose. Weapon setup also stores the replaced attachment's position and
 * rotation in positionFix and rotationFix. The skeleton is reached through the SkeletonAnimator
 * cached in Awake, so no apply can run before Awake.
 */
using Spine.Unity.Modules.AttachmentTools;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using Spine;

namespace WorkerSpine
{
    /// <summary>A serializable data structure to define individual Spine.RegionAttachment changes.
    /// </summary>
    [System.Serializable]
    public class SpriteChangeData
    {
        /// <summary>
        /// Slot name that is resolved to an index with FindSlotIndex, then shown with SetAttachment
        /// after the swap.
        /// </summary>
        [SpineSlot]
        public string slot;
        /// <summary>
        /// Key under which the replacement is stored in the cloned skin. It must name an attachment
        /// the skeleton can already find for this slot.
        /// </summary>
        [SpineAttachment(currentSkinOnly: true)]
        public string attachmentName;

        /// <summary>
        /// Color and offset settings are used only when the existing attachment is a
        /// RegionAttachment.
        /// </summary>
        [Header("Color")]
        public bool isSetColor;
        public Color color;

        [Header("Offset")]
        public bool isSetOffset;
        /// <summary>
        /// Position, rotation and scale are added to the existing attachment's values, not
        /// substituted. An existing X of 10 with position.x of 2 gives 12, and a scale of (0, 0)
        /// keeps the existing scale.
        /// </summary>
        public Vector2 position = Vector2.zero;
        public float rotation = 0;
        public Vector2 scale;
        public bool calculateRate;


        /// <summary>
        /// Source image that is turned into a new region attachment. Every apply path reads it.
        /// </summary>
        [Header("Assigned")]
        public Sprite spriteData;
    }

    /// <summary>
    /// Unity adds both required components when this one is added, and Awake relies on that.
    /// </summary>
    [RequireComponent(typeof(SkeletonAnimator), typeof(Animator))]
	public class AgentSpriteChanger : MonoBehaviour
	{
		[System.NonSerialized] public SkeletonAnimator skeletonAnimator;
		[System.NonSerialized] public Animator animator;

		/// <summary>
		/// Replaced wholesale by ClothesSetting with a list built from an atlas.
		/// </summary>
		public List<SpriteChangeData> clothes;
		public List<SpriteChangeData> basic;
        public SpriteChangeData dummy;
        /// <summary>
        /// Its attachmentName is compared against each weapon's attachment name in the weapon
        /// setters.
        /// </summary>
        public SpriteChangeData move;

        public Sprite CurrentWeapon;


        /// <summary>
        /// Creates a repacked Atlas on runtime that includes the swapped images. When false, the attachment's materials will instead be hacked directly on runtime. The latter requires unsafe code.</summary>
        public bool repack;

        /// <summary> Specifies a shader to apply to the new spine.Atlas/Materials. </summary>
        public Shader repackedShader;

        /// <summary> Once repackedSkin has been called on this component, runtimeAtlas will represent the Texture2D atlas that was
        /// generated, in cased you want to draw it on the UI.</summary>
        [Header("Do not assign")]
        public Texture2D runtimeAtlas;
        public Material runtimeMaterial;


        private SpriteChangeData newData;

        /// <summary>
        /// Last data built by WeaponSetting. LeftWeaponSetting keeps its own copy in _leftData.
        /// </summary>
        private SpriteChangeData _weaponData = null;
        private SpriteChangeData _leftData = null;

        /// <summary>
        /// Written only by the weapon overload of ChangeSpineData, when set is true and no offset
        /// is requested. It takes the replaced attachment's X and Y.
        /// </summary>
        [System.NonSerialized]
        public Vector2 positionFix = Vector2.zero;

        [System.NonSerialized]
        public float rotationFix = 0;
        private Vector2 weaponCatch = Vector2.zero;
        private Vector2 rifleCatch = Vector2.zero;



        private bool fixMove = true;

        private void Start()
        {
        }
        void Awake()
		{
			skeletonAnimator = GetComponent<SkeletonAnimator>();
			animator = GetComponent<Animator>();
		}

        private void Update()
        {
        }

        /// <summary>
        /// Destroys the old runtime asset only when the repack produced a different object. A
        /// reused object survives, and a null previous one (the first repack) is skipped.
        /// </summary>
        private void DestroyIfReplaced(UnityEngine.Object previous, UnityEngine.Object current)
        {
            if (previous != null && previous != current)
                Destroy(previous);
        }

        /*
		 * Init
		 * 무기 이미지를 토대로 슬롯에 오버라이딩
		 */
        public void WeaponSetting(Sprite weaponSprite, string slot, string attach)
        {
            // No color or offset flag is set, so ChangeSpineData takes the branch that copies the
            // original position and records it into positionFix and rotationFix.
            _weaponData = new SpriteChangeData() { spriteData = weaponSprite, slot = slot, attachmentName = attach };
            SpriteChangeData weaponData = _weaponData;

            Debug.Log(attach + " " + move.attachmentName);
            // When the weapon uses the same attachment as the move sprite, the weapon simply takes
            // that attachment's place. Otherwise the move sprite is applied first with set false,
            // so its position does not overwrite positionFix, and the weapon is applied
            // afterwards.
            if (attach == move.attachmentName)
            {
                fixMove = false;
            }
            else
            {
                Debug.Log("Weapon disappear");
                // Each Apply call is a full cycle of its own: clone, swap, optional repack,
                // SetSkin and setup pose.
                Apply(move, false);
            }


            Apply(weaponData, true);
        }

        /// <summary>
        /// Same as WeaponSetting, except that the move sprite is never applied here.
        /// </summary>
        public void LeftWeaponSetting(Sprite weaponSprite, string slot, string attach)
        {
            _leftData = new SpriteChangeData() { spriteData = weaponSprite, slot = slot, attachmentName = attach };
            SpriteChangeData weaponData = _leftData;

            if (attach == move.attachmentName)
            {
                fixMove = false;
            }
            else
            {
                Debug.Log("Weapon disappear");
            }


            Apply(weaponData, true);
        }

        /// <summary>
        /// Each sprite's name is used as both slot and attachment name. The atlas sprites must
        /// therefore be named after slots and attachments present on the skeleton.
        /// </summary>
        public void ClothesSetting(WorkerSprite.AtlasLoadData atlas)
        {
            List<SpriteChangeData> clothes = new List<SpriteChangeData>();

            for (int i = 0; i < atlas.Count; i++)
            {
                Sprite s = atlas.sprites[i];
                string slot, attachmentName;
                slot = attachmentName = s.name;

                SpriteChangeData data = new SpriteChangeData()
                {
                    slot = slot,
                    attachmentName = attachmentName,
                    spriteData = s
                };
                clothes.Add(data);
            }
            this.clothes = clothes;

            // All clothes go through one skin clone and at most one repack, instead of one per
            // sprite.
            Apply(clothes);
        }

        /*
         * Set
         * 1. 기존 Skin -> NewSkin으로 Clone
         * 2. index -> ChangeRender -> 이미지 교체
         * 3. Skeleton -> NewSkin으로 갈아끼우기
         */
        public void Apply(SpriteChangeData data)
        {
            // Single-entry variant. Its steps match the list variant given a one-item list.
            Skeleton skeleton = skeletonAnimator.Skeleton;
            // Clone the current skin. 
            var newSkin = skeleton.UnshareSkin(true, false, null);

            ChangeSpineData(skeleton, newSkin, data);
            if (repack)
            {
                // When repacking, runtimeMaterial and runtimeAtlas are replaced with a new
                // 1024-size texture on every call, and the previous ones are destroyed.
                var oldMaterial = runtimeMaterial;
                var oldAtlas = runtimeAtlas;
                // The arguments are the new skin name, the shader, a 1024 maximum atlas size, 2
                // pixels of padding and an RGBA32 texture. The returned skin refers to the new
                // atlas instead of the original textures.
                newSkin = newSkin.GetRepackedSkin("repacked", repackedShader, out runtimeMaterial, out runtimeAtlas, 1024, 2, TextureFormat.RGBA32);
                DestroyIfReplaced(oldMaterial, runtimeMaterial);
                DestroyIfReplaced(oldAtlas, runtimeAtlas);
            }

            skeleton.SetSkin(newSkin);

            // Resetting to the setup pose returns bones and slots to their setup state. Each slot
            // then shows its setup attachment as looked up in the new skin.
            skeleton.SetToSetupPose();
        }
        /// <summary>
        /// weapon only
        /// </summary>
        /// <param name="data"></param>
        /// <param name="set"></param>
        public void Apply(SpriteChangeData data, bool set)
        {
            // Identical to Apply(data), except that set is passed on to the weapon overload of
            // ChangeSpineData.
            Skeleton skeleton = skeletonAnimator.Skeleton;
            // Clone the current skin. 
            var newSkin = skeleton.UnshareSkin(true, false, null);

            ChangeSpineData(skeleton, newSkin, data, set);
            if (repack)
            {
                var oldMaterial = runtimeMaterial;
                var oldAtlas = runtimeAtlas;
                newSkin = newSkin.GetRepackedSkin("repacked", repackedShader, out runtimeMaterial, out runtimeAtlas, 1024, 2, TextureFormat.RGBA32);
                DestroyIfReplaced(oldMaterial, runtimeMaterial);
                DestroyIfReplaced(oldAtlas, runtimeAtlas);
            }

            skeleton.SetSkin(newSkin);

            skeleton.SetToSetupPose();
        }

        /// <summary>
        /// An empty list still clones the skin, repacks when enabled and resets the pose.
        /// </summary>
        public void Apply(List<SpriteChangeData> list)
        {
            Skeleton skeleton = skeletonAnimator.Skeleton;
            // Clone the current skin.
            var newSkin = skeleton.UnshareSkin(true, false, null);

            foreach (var data in list)
            {
                ChangeSpineData(skeleton, newSkin, data);
            }

            if (repack)
            {
                var oldMaterial = runtimeMaterial;
                var oldAtlas = runtimeAtlas;
                newSkin = newSkin.GetRepackedSkin("repacked", repackedShader, out runtimeMaterial, out runtimeAtlas, 1024, 2, TextureFormat.RGBA32);
                DestroyIfReplaced(oldMaterial, runtimeMaterial);
                DestroyIfReplaced(oldAtlas, runtimeAtlas);
            }
            skeleton.SetSkin(newSkin);

            skeleton.SetToSetupPose();
        }

        /// <summary>
        /// Builds the replacement from the sprite with the "Spine/Skeleton" shader. If the existing
        /// attachment is a region attachment, its transform is copied onto the replacement. For any
        /// other attachment type, the existing attachment is cloned from the new skin and given the
        /// sprite's region, so its own geometry is kept.
        /// </summary>
        public void ChangeSpineData(Skeleton skeleton, Skin newSkin, SpriteChangeData data)
        {
            int slotIndex = -1;
            slotIndex = skeleton.FindSlotIndex(data.slot);


            RegionAttachment changedRegionAttachment = data.spriteData.ToRegionAttachmentPMAClone(Shader.Find("Spine/Skeleton"));
            // Despite the name, this is the attachment currently found for the slot, looked up
            // through the skeleton's skin and default skin.
            var newAttachment = skeleton.GetAttachment(slotIndex, data.attachmentName);

            if (newAttachment is RegionAttachment)
            {
                var r = newAttachment as RegionAttachment;

                if (data.isSetColor)
                {
                    changedRegionAttachment.SetColor(data.color);

                }

                if (data.isSetOffset)
                {
                    changedRegionAttachment.SetPositionOffset(r.X + data.position.x, r.Y + data.position.y);
                    changedRegionAttachment.Rotation = r.Rotation + data.rotation;
                    // Example: an existing scale of (1, 1) with data.scale of (0.2, 0) gives (1.2,
                    // 1).
                    changedRegionAttachment.SetScale(new Vector2(r.ScaleX + data.scale.x, r.ScaleY + data.scale.y));
                }
                else
                {
                    // Without offsets, only rotation and position are copied, and the scale stays
                    // as built from the sprite.
                    changedRegionAttachment.Rotation = r.Rotation;
                    changedRegionAttachment.X = r.X;
                    changedRegionAttachment.Y = r.Y;
                }
                // Recomputes the attachment's vertex offsets from its changed position, rotation
                // and scale. Without it the old offsets would be drawn.
                changedRegionAttachment.UpdateOffset();

                newSkin.AddAttachment(slotIndex, data.attachmentName, changedRegionAttachment);
            }
            else
            {
                // Non-region attachments such as meshes keep their vertices and only receive the
                // new texture region.
                var clone = newSkin.GetAttachment(slotIndex, data.attachmentName).GetClone(true);

                clone.SetRegion(changedRegionAttachment.GetRegion(), true);

                newSkin.AddAttachment(slotIndex, data.attachmentName, clone);
            }

            // Makes the slot show the replaced attachment right away.
            skeleton.SetAttachment(data.slot, data.attachmentName);
        }
        /// <summary>
        /// for weapon
        /// </summary>
        /// <param name="skeleton"></param>
        /// <param name="newSkin"></param>
        /// <param name="data"></param>
        /// <param name="set"></param>
        public void ChangeSpineData(Skeleton skeleton, Skin newSkin, SpriteChangeData data, bool set)
        {
            int slotIndex = -1;
            slotIndex = skeleton.FindSlotIndex(data.slot);


            RegionAttachment changedRegionAttachment = data.spriteData.ToRegionAttachmentPMAClone(Shader.Find("Spine/Skeleton"));
            var newAttachment = skeleton.GetAttachment(slotIndex, data.attachmentName);

            if (newAttachment is RegionAttachment)
            {
                var r = newAttachment as RegionAttachment;

                if (data.isSetColor)
                {
                    changedRegionAttachment.SetColor(data.color);

                }

                if (data.isSetOffset)
                {
                    changedRegionAttachment.SetPositionOffset(r.X + data.position.x, r.Y + data.position.y);
                    changedRegionAttachment.Rotation = r.Rotation + data.rotation;
                    changedRegionAttachment.SetScale(new Vector2(r.ScaleX + data.scale.x, r.ScaleY + data.scale.y));
                }
                else
                {
                    changedRegionAttachment.Rotation = r.Rotation;
                    // When set is false, X and Y keep the values created from the sprite, and
                    // positionFix and rotationFix are left unchanged.
                    if (set)
                    {
                        changedRegionAttachment.X = r.X;
                        changedRegionAttachment.Y = r.Y;

                        weaponCatch = new Vector2(r.X, r.Y);
                        Debug.Log(gameObject.name);
                        Debug.Log("UpdateOffset" + weaponCatch + " " + r.rotation);

                        // Public, so other code can read the current weapon's original position
                        // and rotation.
                        positionFix = weaponCatch;
                        rotationFix = r.Rotation;
                    }
                }

                changedRegionAttachment.UpdateOffset();
                newSkin.AddAttachment(slotIndex, data.attachmentName, changedRegionAttachment);
            }
            else
            {
                var clone = newSkin.GetAttachment(slotIndex, data.attachmentName).GetClone(true);
                clone.SetRegion(changedRegionAttachment.GetRegion(), true);
                Debug.Log(slotIndex + " " + data.attachmentName + " " + clone);

                newSkin.AddAttachment(slotIndex, data.attachmentName, clone);
            }


            skeleton.SetAttachment(data.slot, data.attachmentName);
        }
    }
}
