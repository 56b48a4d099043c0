/*
 * Base type for the sprite controllers. It has static lookups that turn region names from data
 * into enum values, plus a region type that the equipment controller overrides. Matching is exact
 * and case-sensitive. Every lookup returns a fixed default for an unknown or null name instead of
 * failing.
 */
using UnityEngine;

namespace WorkerSprite
{
    public class WorkerSpriteData
    {
        /// <summary>
        /// An unknown name returns FACE, so it cannot be told apart from "face".
        /// </summary>
        public static SpriteRegion GetSpriteRegion(string region)
        {
            switch (region)
            {
                case "face":
                    return SpriteRegion.FACE;
                case "hair":
                    return SpriteRegion.HAIR;
                case "weapon":
                    return SpriteRegion.WEAPON;
                case "body":
                    return SpriteRegion.BODY;
                case "attachment":
                    return SpriteRegion.ATTACHMENT;
            }
            return SpriteRegion.FACE;
        }
        /// <summary>
        /// "front", "rear" and "attach" map to hair parts. Any unknown name returns EYE_DEFAULT.
        /// </summary>
        public static BasicSpriteRegion GetBasicSpriteRegion(string region)
        {
            switch (region)
            {
                case "eye_default":
                    return BasicSpriteRegion.EYE_DEFAULT;
                case "eye_panic":
                    return BasicSpriteRegion.EYE_PANIC;
                case "eye_dead":
                    return BasicSpriteRegion.EYE_DEAD;
                case "eye_closed":
                    return BasicSpriteRegion.EYE_CLOSED;
                case "eyebrow":
                    return BasicSpriteRegion.EYEBROW;
                case "mouth":
                    return BasicSpriteRegion.MOUTH;
                case "front":
                    return BasicSpriteRegion.HAIR_FRONT;
                case "rear":
                    return BasicSpriteRegion.HAIR_REAR;
                case "mouth_battle":
                    return BasicSpriteRegion.MOUTH_BATTLE;
                case "mouth_panic":
                    return BasicSpriteRegion.MOUTH_PANIC;
                case "eyebrow_battle":
                    return BasicSpriteRegion.EYEBROW_BATTLE;
                case "eyebrow_panic":
                    return BasicSpriteRegion.EYEBROW_PANIC;
                case "attach":
                    return BasicSpriteRegion.HAIR_ATTACH;
            }
            return BasicSpriteRegion.EYE_DEFAULT;
        }

        /// <summary>
        /// Unknown names return ATTACHMENTS, the same value as "attachment".
        /// </summary>
        public static EquipmentSpriteRegion GetEquipmentSpriteRegion(string region)
        {
            switch (region)
            {
                case "clothes":
                    return EquipmentSpriteRegion.CLOTHES;
                case "weapon":
                    return EquipmentSpriteRegion.WEAPON;
                case "attachment":
                    return EquipmentSpriteRegion.ATTACHMENTS;
            }
            return EquipmentSpriteRegion.ATTACHMENTS;
        }

        /// <summary>
        /// Defaults to BASIC. WorkerEquipmentSpriteController returns EQUIPMENT instead.
        /// </summary>
        public virtual SpriteRegionType RegionType
        {
            get { return SpriteRegionType.BASIC; }
        }
    }
}
