/*
 * Serializable inspector data for the worker's Spine rig. SpineChangeData picks one slot and
 * attachment through Spine's inspector pickers and carries an optional color, an optional
 * transform and a sprite. WorkerCurrentSpriteSet keeps one sprite reference per face, hair, body,
 * armor, symbol and weapon part.
 */
using Spine.Unity;
using UnityEngine;

namespace WorkerSprite
{
    [System.Serializable]
    public class SpineChangeData
    {
        /// <summary>
        /// The SpineSlot attribute makes the inspector offer a slot picker instead of a free text
        /// field.
        /// </summary>
        [SpineSlot("", "", false, true)]
        public string slot;
        /// <summary>
        /// The SpineAttachment attribute gives the same inspector picking for the attachment that
        /// goes in that slot.
        /// </summary>
        [SpineAttachment(true, false, false, "", "", "", true)]
        public string attachmentName;

        [Header("Color")]
        public bool isSettedColor;
        public Color regionColor = Color.white;

        [Header("Offeset")]
        public bool isSettedOffset;
        public Vector2 position;
        public float rotation;
        /// <summary>
        /// Vector2 defaults to zero, so an offset entry made in code starts with zero scale unless
        /// scale is set.
        /// </summary>
        public Vector2 scale;
        public bool calculateRate;

        [Header("Assigned")]
        public Sprite sprite;
    }
  
    /// <summary>
    /// Its body part field names match WorkerAmrorSet, and it adds the face, hair, symbol and
    /// weapon parts.
    /// </summary>
    [System.Serializable]
    public class WorkerCurrentSpriteSet
    {
        public Sprite Eye;
        public Sprite Mouth;
        public Sprite EyeClose;
        public Sprite Eyebrow;
        public Sprite FrontHair;
        public Sprite RearHair;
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
        public Sprite Symbol;
        public Sprite Weapon_Right;
        public Sprite Weapon_Left;
    }
}
