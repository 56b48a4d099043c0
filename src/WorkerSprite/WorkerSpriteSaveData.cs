using System;
using UnityEngine;

namespace WorkerSprite
{
    /// <summary>
    /// The savable form of a worker's look: for each face and hair part the pair (load entry id,
    /// sprite index inside that entry) that WorkerSpriteManager.LoadBasicData turns back into a
    /// sprite, and the hair and eye colours.
    /// </summary>
    [Serializable]
    public class WorkerSpriteSaveData
    {
        [Serializable]
        public class Pair
        {
            /// <summary>Id of the load entry (atlas or single sprite) of the region.</summary>
            public long a;
            /// <summary>Index of the sprite inside that entry.</summary>
            public int b;

            public Pair(long a, int b)
            {
                this.a = a;
                this.b = b;
            }
        }

        [Serializable]
        public class ColorData
        {
            public float r = 1f;
            public float g = 1f;
            public float b = 1f;
            public float a = 1f;

            public ColorData()
            {
            }

            public ColorData(Color color)
            {
                r = color.r;
                g = color.g;
                b = color.b;
                a = color.a;
            }

            public Color GetColor()
            {
                return new Color(r, g, b, a);
            }
        }

        public Pair FrontHair;
        public Pair RearHair;
        public Pair AttachmentHair;
        public Pair Eye;
        public Pair EyeClose;
        public Pair EyePanic;
        public Pair EyeDead;
        public Pair EyeBrow;
        public Pair BattleEyeBrow;
        public Pair PanicEyeBrow;
        public Pair Mouth;
        public Pair BattleMouth;
        public Pair PanicMouth;

        public ColorData HairColor = new ColorData();
        public ColorData EyeColor = new ColorData();

        /// <summary>The clothes set id; an id the data lacks falls back to the first set.</summary>
        public int ClothesId = 0;

        /// <summary>
        /// The pair saved for a region, or null when that region has none.
        /// </summary>
        public Pair GetPair(BasicSpriteRegion region)
        {
            switch (region)
            {
                case BasicSpriteRegion.HAIR_FRONT: return FrontHair;
                case BasicSpriteRegion.HAIR_REAR: return RearHair;
                case BasicSpriteRegion.HAIR_ATTACH: return AttachmentHair;
                case BasicSpriteRegion.EYE_DEFAULT: return Eye;
                case BasicSpriteRegion.EYE_CLOSED: return EyeClose;
                case BasicSpriteRegion.EYE_PANIC: return EyePanic;
                case BasicSpriteRegion.EYE_DEAD: return EyeDead;
                case BasicSpriteRegion.EYEBROW: return EyeBrow;
                case BasicSpriteRegion.EYEBROW_BATTLE: return BattleEyeBrow;
                case BasicSpriteRegion.EYEBROW_PANIC: return PanicEyeBrow;
                case BasicSpriteRegion.MOUTH: return Mouth;
                case BasicSpriteRegion.MOUTH_BATTLE: return BattleMouth;
                case BasicSpriteRegion.MOUTH_PANIC: return PanicMouth;
            }
            return null;
        }

        public void SetPair(BasicSpriteRegion region, Pair pair)
        {
            switch (region)
            {
                case BasicSpriteRegion.HAIR_FRONT: FrontHair = pair; break;
                case BasicSpriteRegion.HAIR_REAR: RearHair = pair; break;
                case BasicSpriteRegion.HAIR_ATTACH: AttachmentHair = pair; break;
                case BasicSpriteRegion.EYE_DEFAULT: Eye = pair; break;
                case BasicSpriteRegion.EYE_CLOSED: EyeClose = pair; break;
                case BasicSpriteRegion.EYE_PANIC: EyePanic = pair; break;
                case BasicSpriteRegion.EYE_DEAD: EyeDead = pair; break;
                case BasicSpriteRegion.EYEBROW: EyeBrow = pair; break;
                case BasicSpriteRegion.EYEBROW_BATTLE: BattleEyeBrow = pair; break;
                case BasicSpriteRegion.EYEBROW_PANIC: PanicEyeBrow = pair; break;
                case BasicSpriteRegion.MOUTH: Mouth = pair; break;
                case BasicSpriteRegion.MOUTH_BATTLE: BattleMouth = pair; break;
                case BasicSpriteRegion.MOUTH_PANIC: PanicMouth = pair; break;
            }
        }
    }
}
