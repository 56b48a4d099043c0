/*
 * Stores the sprites that make up a worker's look. WorkerAmrorSet fills its body and limb sprites
 * from an atlas in a fixed order. WorkerSprite holds the face, hair, hand, weapon and color
 * settings together with an armor set. Its Eye and Mouth getters let a replacement sprite take
 * priority over the base sprite. EGOGiftRenderData describes one gift sprite attached to a region,
 * slot or renderer.
 */
using UnityEngine;

namespace WorkerSprite
{
    [System.Serializable]
    public class WorkerAmrorSet
    {
        public Sprite Body;
        public Sprite Arm_Left_Up;
        public Sprite Arm_Left_Down;
        public Sprite Arm_Right_Up;
        public Sprite Arm_Right_Down;
        public Sprite Leg_Left_Up;
        public Sprite Leg_Left_Down;
        public Sprite Leg_Right_Up;
        public Sprite Leg_Right_Down;
        public Sprite Coat_Back;
        public Sprite Coat_Left;
        public Sprite Coat_Right;
        public Sprite Left_Hand;
        public Sprite Right_Hand;

        /// <summary>
        /// Only AtlasLoadData is accepted, and any other load data only logs an error and leaves
        /// every sprite unchanged.
        /// </summary>
        public void SetSprite(SpriteResourceLoadData data)
        {
            if (data is AtlasLoadData)
            {
                var atlasData = data as AtlasLoadData;
                try
                {
                    var rightHand = atlasData.sprites[13];
                    // Atlas order is fixed: 0 body, 1 coat back, 2 coat right, 3 coat left, 4 to 8
                    // the left limbs and hand, and 9 to 13 the right ones. Coat left and right are
                    // taken in reverse order.
                    this.Body = atlasData.sprites[0];
                    this.Coat_Back = atlasData.sprites[1];
                    this.Coat_Left = atlasData.sprites[3];
                    this.Coat_Right = atlasData.sprites[2];

                    this.Arm_Left_Up = atlasData.sprites[4];
                    this.Arm_Left_Down = atlasData.sprites[5];
                    this.Leg_Left_Up = atlasData.sprites[6];
                    this.Leg_Left_Down = atlasData.sprites[7];
                    this.Left_Hand = atlasData.sprites[8];

                    this.Arm_Right_Up = atlasData.sprites[9];
                    this.Arm_Right_Down = atlasData.sprites[10];
                    this.Leg_Right_Up = atlasData.sprites[11];
                    this.Leg_Right_Down = atlasData.sprites[12];
                    this.Right_Hand = rightHand;
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e);
                }
            }
            else
                Debug.LogError("Error in equip armor");
        }
    }


    [System.Serializable]
    public class WorkerSprite
    {
        /// <summary>
        /// Only reached through the Eye property, whose getter can return the replacement instead.
        /// </summary>
        private Sprite _eye;

        public Sprite EyeClose;
        public Sprite EyePanic;
        public Sprite EyeDead;
        public Sprite EyeBrow;
        public Sprite BattleEyeBrow;

        public Sprite PanicEyeBrow;
        public Color EyeColor;

        private Sprite _mouth;
        public Sprite BattleMouth;

        public Sprite PanicMouth;

        public Sprite FrontHair;

        public Sprite RearHair;
        public Sprite AttachmentHair;

        public Color HairColor;

        public Sprite RightHand;

        public Sprite LeftHand;

        public Sprite Symbol;

        public Color ArmorColor;
        public bool SetArmorColor;

        public Sprite LeftWeapon;
        public Sprite MainWeapon;

        public WorkerSpriteSaveData saveData = new WorkerSpriteSaveData();
        public WorkerAmrorSet Armor = new WorkerAmrorSet();

        /// <summary>
        /// Non-null fields here override the Eye and Mouth getters. Setting Eye or Mouth writes
        /// only the base field, so a new base sprite stays hidden until the replacement is nulled.
        /// </summary>
        public ReplacedAttachment replaced = new ReplacedAttachment();
        public class ReplacedAttachment
        {
            public Sprite Eye;
            public Sprite Mouth;
        }
        #region Getset
        public Sprite Eye
        {
            get 
            {
                // Unity's null check on a Sprite also treats a destroyed sprite as null, so a
                // destroyed replacement falls back to the base sprite.
                if (replaced.Eye != null) return replaced.Eye;
                return _eye; 
            }
            set 
            {
                _eye = value;
            }
        }
        public Sprite Mouth { get 
            {
                if (replaced.Mouth != null) return replaced.Mouth;
                return _mouth;
            } set
            { 
                _mouth = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// Serializable description of one gift sprite: where it attaches, by which slot and attachment
    /// name, the renderer it uses and its metaId.
    /// </summary>
    [System.Serializable]
    public class EGOGiftRenderData
    {
        public Sprite Sprite;

        public EGOgiftAttachRegion region;
        public EGOgiftAttachType attachType;
        /// <summary>
        /// Slot, attachment and DataName start as empty strings rather than null.
        /// </summary>
        public string slot = string.Empty;
        public string attachmentName = string.Empty;

        public string DataName = string.Empty;

        public SpriteRenderer renderer;

        public long metaId;
    }
}
