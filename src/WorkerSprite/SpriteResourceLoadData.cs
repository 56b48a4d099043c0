/*
 * Describes a sprite resource stored under a Resources path and loads it on demand, either as one
 * sprite or as every sprite found at that path. LoadSprite must run before the getters, which
 * return nothing useful until then. It also sets count, which the random pickers elsewhere use as
 * the entry's weight.
 */
using System.Collections.Generic;
using UnityEngine;
namespace WorkerSprite
{
    [System.Serializable]
    public class SpriteResourceLoadData
    {
        //기본 정보
        public string src = string.Empty;
        /// <summary>
        /// Stays -1 until assigned. Equipment code groups entries by id divided by 100.
        /// </summary>
        public int id = -1;
        public SpriteResourceType type = SpriteResourceType.SPRITE;
        public int count;
        /// <summary>
        /// isCustom and isCredit are filters read by the random pickers in WorkerBasicSprite.
        /// </summary>
        public bool isCustom;
        public bool isCredit;

        public virtual void LoadSprite()
        {

        }

        public virtual Sprite GetRandomSprite()
        {
            return null;
        }

        public virtual Sprite GetSprite(int index)
        {
            return null;
        }
    }

    [System.Serializable]
    public class AtlasLoadData : SpriteResourceLoadData
    {
        //로딩된 스프라이트 리스트
        public List<Sprite> sprites = new List<Sprite>();

        public AtlasLoadData()
        {
            type = SpriteResourceType.ATLAS;
        }

        public int Count
        {
            get { return sprites.Count; }
        }

        public override void LoadSprite()
        {
            // Results are appended, so loading twice duplicates every sprite and doubles count.
            Sprite[] temp = Resources.LoadAll<Sprite>(src);
            int i = 0;
            foreach (Sprite s in temp)
            {
                ++i;
                sprites.Add(s);
            }

            count = Count;
        }

        public override Sprite GetRandomSprite()
        {
            if (Count == 0)
                return null;

            return sprites[Random.Range(0, Count)];
        }
        public override Sprite GetSprite(int index)
        {
            // An out-of-range index falls back to the first sprite. With an empty list, the
            // fallback itself throws.
            if (index < 0 || index >= Count)
            {
                return sprites[0];
            }

            return sprites[index];
        }
    }

    [System.Serializable]
    public class SpriteLoadData : SpriteResourceLoadData
    {
        public Sprite sprite;

        public SpriteLoadData()
        {
            type = SpriteResourceType.SPRITE;
            sprite = null;
        }

        public override void LoadSprite()
        {
            sprite = Resources.Load<Sprite>(src);
            // Count is 1 only when the load found a sprite. GetSprite and GetRandomSprite ignore
            // any index.
            count = sprite == null ? 0 : 1;
        }

        public override Sprite GetRandomSprite()
        {
            return sprite;
        }
        public override Sprite GetSprite(int index)
        {
            return sprite;
        }
    }

}
