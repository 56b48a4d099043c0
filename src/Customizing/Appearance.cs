/*
 * Holds a worker's chosen face and hair sprites and maps them to resource entries. HairColor and
 * EyeColor read and write straight through spriteSet, so spriteSet must be assigned before either
 * is used. SetResrouceData asks WorkerSpriteManager for the basic sprite data of each region and
 * stores the entry for the chosen sprite in lib. A lib field is left as it was when its region has
 * no data.
 */
using UnityEngine;
using WorkerSprite;

namespace Customizing
{
    public class Appearance
    {
        /// <summary>
        /// The hair and eye colors live in this object rather than in Appearance.
        /// </summary>
        public WorkerSprite.WorkerSprite spriteSet;

        public Sprite FrontHair;
        public Sprite RearHair;
        public Sprite Eyebrow_Def;
        public Sprite Eyebrow_Battle;
        public Sprite Eyebrow_Panic;
        public Sprite Eye_Def;
        public Sprite Eye_Battle;
        public Sprite Eye_Panic;
        public Sprite Eye_Dead;

        public Sprite Mouth_Def;
        public Sprite Mouth_Panic;
        public Sprite Mouth_Battle;

        public Color HairColor
        {
            get { return spriteSet.HairColor; }
            set { spriteSet.HairColor = value; }
        }

        public Color EyeColor
        {
            get
            {
                return spriteSet.EyeColor;
            }
            set
            {
                spriteSet.EyeColor = value;
            }
        }

        /// <summary>
        /// Filled by SetResrouceData. Each field stays null until its region is found.
        /// </summary>
        public ResourceLib lib = new ResourceLib();

        /// <summary>
        /// One resource entry per chosen sprite, looked up from that sprite's region.
        /// </summary>
        public class ResourceLib
        {
            public WorkerBasicSprite.ResourceData FrontHair;
            public WorkerBasicSprite.ResourceData RearHair;
            public WorkerBasicSprite.ResourceData Eyebrow_Def;
            public WorkerBasicSprite.ResourceData Eyebrow_Battle;
            public WorkerBasicSprite.ResourceData Eyebrow_Panic;
            public WorkerBasicSprite.ResourceData Eye_Def;
            public WorkerBasicSprite.ResourceData Eye_Panic;
            public WorkerBasicSprite.ResourceData Eye_Dead;
            public WorkerBasicSprite.ResourceData Mouth_Def;
            public WorkerBasicSprite.ResourceData Mouth_Battle;
        }

        public void SetResrouceData()
        {
            WorkerBasicSpriteController ctrl = WorkerSpriteManager.instance.basicData;
            WorkerBasicSprite spriteData = null;

            // spriteData is shared by all the lookups. Each GetData call overwrites it, and it is
            // read only when that call returns true.
            if (ctrl.GetData(BasicSpriteRegion.HAIR_FRONT, out spriteData)) { lib.FrontHair = spriteData.GetResourceData(FrontHair); }
            if (ctrl.GetData(BasicSpriteRegion.HAIR_REAR, out spriteData)) { lib.RearHair = spriteData.GetResourceData(RearHair); }

            // Each eyebrow and eye state is its own region, so the default, battle and panic
            // variants are looked up separately.
            if (ctrl.GetData(BasicSpriteRegion.EYEBROW, out spriteData)) { lib.Eyebrow_Def = spriteData.GetResourceData(Eyebrow_Def); }
            if (ctrl.GetData(BasicSpriteRegion.EYEBROW_BATTLE, out spriteData)) { lib.Eyebrow_Battle = spriteData.GetResourceData(Eyebrow_Battle); }
            if (ctrl.GetData(BasicSpriteRegion.EYEBROW_PANIC, out spriteData)) { lib.Eyebrow_Panic = spriteData.GetResourceData(Eyebrow_Panic); }

            if (ctrl.GetData(BasicSpriteRegion.EYE_DEFAULT, out spriteData)) { lib.Eye_Def = spriteData.GetResourceData(Eye_Def); }
            if (ctrl.GetData(BasicSpriteRegion.EYE_DEAD, out spriteData)) { lib.Eye_Dead = spriteData.GetResourceData(Eye_Dead); }
            if (ctrl.GetData(BasicSpriteRegion.EYE_PANIC, out spriteData)) { lib.Eye_Panic = spriteData.GetResourceData(Eye_Panic); }

            if (ctrl.GetData(BasicSpriteRegion.MOUTH, out spriteData)) { lib.Mouth_Def = spriteData.GetResourceData(Mouth_Def); }
            if (ctrl.GetData(BasicSpriteRegion.MOUTH_BATTLE, out spriteData)) { lib.Mouth_Battle = spriteData.GetResourceData(Mouth_Battle); }
        }
    }

    public class StatBonus
    {
        /// <summary>
        /// new int() yields 0, so all four bonuses start at zero.
        /// </summary>
        public int rBonus = new int();
        public int wBonus = new int();
        public int bBonus = new int();
        public int pBonus = new int();
    }
}
