/*
 * Holds loaded worker sprite resources grouped by body part and equipment type. Each basic part's
 * list of load data supports weighted random picks, lookup by id with a fallback, and a lazily
 * built flat list of all its sprites. That list comes with a reverse map from each sprite to its
 * source id and position. Clothes are indexed by exact id, while attachments and weapons are
 * grouped by id divided by 100, each group with a name-to-sprite table. The Init methods must run
 * once, after loadedData is filled, since they add keys with Dictionary.Add.
 */
using System.Collections.Generic;
using UnityEngine;

namespace WorkerSprite
{
    #region BasicSprite
    [System.Serializable]
    public class WorkerBasicSpriteController : WorkerSpriteData
    {
        private SpriteRegionType _regionType;
        public override SpriteRegionType RegionType
        {
            get { return _regionType; }
        }

        /// <summary>
        /// A missing region makes GetData return false with a null output rather than throw.
        /// </summary>
        public Dictionary<BasicSpriteRegion, WorkerBasicSprite> lib = new Dictionary<BasicSpriteRegion, WorkerBasicSprite>();
        public List<WorkerBasicSprite> list = new List<WorkerBasicSprite>();

        public bool GetData(BasicSpriteRegion region, out WorkerBasicSprite output)
        {
            return lib.TryGetValue(region, out output);
        }
    }

    /// <summary>
    /// 개별 부위
    /// </summary>
    [System.Serializable]
    public class WorkerBasicSprite
    {
        //스프라이트 바인딩 용도
        public BasicSpriteRegion subRegion;

        //로딩된 데이터
        public List<SpriteResourceLoadData> loadedData = new List<SpriteResourceLoadData>();
        // 정보
        List<Sprite> all;
        /// <summary>
        /// Runs parallel to all, with one ResourceData per sprite in the same order.
        /// </summary>
        List<ResourceData> data = new List<ResourceData>();
        /// <summary>
        /// Returns the largest id: 7 for ids 3, 7 and 5, or -1 when the list is empty.
        /// </summary>
        public int GetLastId()
        {
            int lastId = -1;
            foreach (var s in loadedData)
            {
                if (s.id >= lastId)
                    lastId = s.id;
            }
            return lastId;
        }
        /// <summary>
        /// Picks one eligible entry with probability proportional to its count. Credit entries are
        /// always skipped, and custom ones are skipped unless containCustom is true. Ids in
        /// excludeIds are skipped too, so that list must not be null.
        /// </summary>
        public SpriteResourceLoadData GetRandomDataWithExclude(List<int> excludeIds, bool containCustom = false)
        {
            if (loadedData.Count == 0)
                return null;

            /*
             * 가중치 처리용
             */

            List<int> counts = new List<int>();
            List<SpriteResourceLoadData> datas = new List<SpriteResourceLoadData>();
            int sumOfCounts = 0;

            foreach (SpriteResourceLoadData s in loadedData)
            {
                if (s.isCredit) continue;

                //커스텀 캐릭터에선 커스텀 에셋 붙이기
                if (s.isCustom && !containCustom)
                    continue;
                //차단 목록에 있는 친구들이면 패스
                if (excludeIds.Contains(s.id))
                    continue;


                counts.Add(s.count);
                datas.Add(s);
                sumOfCounts += s.count;
            }


            // If every entry is filtered out, there is nothing to pick, so null is returned.
            if (datas.Count == 0)
                return null;
            // Walks the candidates, subtracting each weight until the random value falls inside
            // one. Counts of 2 and 3 give a sum of 5, and a draw of 3 skips the first (3 is not
            // under 2), becomes 1 and lands in the second. If every count is 0, the draw is 0,
            // nothing matches, and the first candidate is returned.
            int rand = Random.Range(0, sumOfCounts);
            int top = 0;
            for (int i = 0; i < counts.Count; ++i)
            {
                int count = counts[i];
                if (rand < count)
                {
                    top = i;
                    break;
                }
                rand -= count;
            }
            return datas[top];
        }
        /// <summary>
        /// Same weighted pick as GetRandomDataWithExclude, without an exclusion list.
        /// </summary>
        public SpriteResourceLoadData GetRandomData(bool containCustom = false)
        {
            if (loadedData.Count == 0)
                return null;

            /*
             * 가중치 처리용
             */

            List<int> counts = new List<int>();
            List<SpriteResourceLoadData> datas = new List<SpriteResourceLoadData>();
            int sumOfCounts = 0;

            foreach (SpriteResourceLoadData s in loadedData)
            {
                if (s.isCredit) continue;

                //커스텀 캐릭터에선 커스텀 에셋 붙이기
                if (s.isCustom && !containCustom)
                    continue;

                counts.Add(s.count);
                datas.Add(s);
                sumOfCounts += s.count;
            }

            if (datas.Count == 0)
                return null;

            int rand = Random.Range(0, sumOfCounts);
            int top = 0;
            for (int i = 0; i < counts.Count; ++i)
            {
                int count = counts[i];
                if (rand < count)
                {
                    top = i;
                    break;
                }
                rand -= count;
            }
            return datas[top];
        }

        /// <summary>
        /// The long argument is compared with the int ids. An unknown id yields the first entry,
        /// and an empty list throws at that fallback.
        /// </summary>
        public SpriteResourceLoadData GetData(long id)
        {
            SpriteResourceLoadData toReturn = null;
            foreach (SpriteResourceLoadData s in loadedData)
            {
                if (s.id == id)
                {
                    toReturn = s;
                    break;
                }
            }
            //정보가 없으면 0번 아이템 쥐어주기
            if (toReturn == null) toReturn = loadedData[0];

            return toReturn;
        }

        /// <summary>
        /// Returns the first credit entry. Otherwise it returns a random entry that is neither
        /// custom nor credit, or null when none exists.
        /// </summary>
        public SpriteResourceLoadData GetUniqueCustomData()
        {
            SpriteResourceLoadData output = null;
            foreach (SpriteResourceLoadData s in loadedData)
            {
                if (s.isCredit)
                {
                    output = s;
                    break;
                }
            }
            if (output == null)
                output = GetRandomData();

            return output;
        }


        /// <summary>
        /// Rebuilds the cache when it is null or empty, so a part whose loaded data holds no
        /// sprites is scanned again on every call. Atlas sprites get innerId 0, 1, 2 in atlas order
        /// and a single sprite gets 0, each tagged with its entry's id. Once the cache is filled,
        /// later changes to loadedData are not picked up.
        /// </summary>
        public List<Sprite> GetAllSprites()
        {
            if (all == null || all.Count == 0)
            {
                if (all == null)
                {
                    all = new List<Sprite>();
                    data = new List<ResourceData>();
                }
                foreach (SpriteResourceLoadData s in loadedData)
                {
                    if (s is AtlasLoadData)
                    {
                        AtlasLoadData s2 = s as AtlasLoadData;
                        int innerId = 0;
                        foreach (Sprite c in s2.sprites)
                        {
                            all.Add(c);
                            data.Add(new ResourceData(c, s.id, innerId));
                            ++innerId;
                        }
                    }
                    if (s is SpriteLoadData)
                    {
                        var s2 = s as SpriteLoadData;
                        all.Add(s2.sprite);
                        int innerId = 0;
                        data.Add(new ResourceData(s2.sprite, s.id, innerId));
                    }
                }
            }

            return all;
        }
        /// <summary>
        /// Records where a sprite came from: the owning entry's id and the sprite's position within
        /// that entry.
        /// </summary>
        public class ResourceData
        {
            public Sprite srpite;
            public int id;
            public int innerid;

            public ResourceData(Sprite sprite, int id, int innerid)
            {
                this.srpite = sprite;
                this.id = id;
                this.innerid = innerid;
            }
        }

        /// <summary>
        /// Linear search by sprite reference over the cache. Returns null when the sprite is not
        /// found.
        /// </summary>
        public ResourceData GetResourceData(Sprite sprite)
        {
            ResourceData output = null;
            if (all == null)
                GetAllSprites();


            foreach (ResourceData d in data)
            {
                if (d.srpite == sprite)
                {
                    output = d;
                    break;
                }
            }

            return output;
        }
    }
    #endregion

    #region EquipmentSprite
    [System.Serializable]
    public class WorkerEquipmentSpriteController : WorkerSpriteData
    {
        private SpriteRegionType _regionType = SpriteRegionType.EQUIPMENT;
        public override SpriteRegionType RegionType
        {
            get { return _regionType; }
        }

        /// <summary>
        /// Same keyed lookup as the basic controller, keyed by equipment region.
        /// </summary>
        public Dictionary<EquipmentSpriteRegion, WorkerEquipmentSprite> lib = new Dictionary<EquipmentSpriteRegion, WorkerEquipmentSprite>();
        public List<WorkerEquipmentSprite> list = new List<WorkerEquipmentSprite>();

        public bool GetData(EquipmentSpriteRegion region, out WorkerEquipmentSprite output)
        {
            return lib.TryGetValue(region, out output);
        }
    }

    [System.Serializable]
    public class WorkerEquipmentSprite
    {
        //스프라이트 바인딩 용도
        public EquipmentSpriteRegion subRegion;

        //로딩된 데이터
        public List<SpriteResourceLoadData> loadedData = new List<SpriteResourceLoadData>();
    }

    /// <summary>
    /// Maps each entry's exact id to its load data. Init throws on a repeated id, including on a
    /// second Init call.
    /// </summary>
    public class WorkerClothesSprite : WorkerEquipmentSprite
    {
        //EquipmentSpriteLibId2, 실제 데이터
        public Dictionary<int, SpriteResourceLoadData> lib = new Dictionary<int, SpriteResourceLoadData>();

        public void Init()
        {
            foreach (SpriteResourceLoadData s in loadedData)
            {
                lib.Add(s.id, s);
            }
        }
        /// <summary>
        /// Returns null for an unknown id.
        /// </summary>
        public SpriteResourceLoadData GetData(int id)
        {
            SpriteResourceLoadData s = null;
            if (lib.TryGetValue(id, out s))
                return s;
            else
                return null;
        }
    }
    /// <summary>
    /// Groups entries by class id, which is the entry id divided by 100. Each class keeps both an
    /// entry list and a name-to-sprite table.
    /// </summary>
    public class WorkerAttachmentSprite : WorkerEquipmentSprite
    {
        //EquipmentSpriteLibId2, 실제 데이터
        public Dictionary<int, List<SpriteResourceLoadData>> lib = new Dictionary<int, List<SpriteResourceLoadData>>();

        //더 빠른 검색용
        public Dictionary<int, AttachDatabase> database = new Dictionary<int, AttachDatabase>();

        /// <summary>
        /// Name-to-sprite table for one class. A duplicate name or a null sprite is logged and
        /// skipped, so the first sprite with a given name wins.
        /// </summary>
        public class AttachDatabase
        {
            Dictionary<string, Sprite> data = new Dictionary<string, Sprite>();

            public bool GetSprite(string name, out Sprite sprite)
            {
                return data.TryGetValue(name, out sprite);
            }

            public void Add(SpriteResourceLoadData s)
            {
                if (s is AtlasLoadData)
                {
                    AtlasLoadData atladLoadData = s as AtlasLoadData;

                    foreach (Sprite sprite in atladLoadData.sprites)
                    {
                        try
                        {
                            data.Add(sprite.name, sprite);
                        }
                        catch (System.Exception e)
                        {
                            Debug.LogError(e);
                        }
                    }
                }
                else if (s is SpriteLoadData)
                {
                    try
                    {
                        data.Add((s as SpriteLoadData).sprite.name, (s as SpriteLoadData).sprite);
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogError(s.type);
                        Debug.LogError(s.src);
                        Debug.LogError((s as SpriteLoadData).sprite);
                        Debug.LogError(e);
                    }
                }
            }
        }
        /// <summary>
        /// Calling this twice appends every entry to its class list again and logs each sprite name
        /// as a duplicate.
        /// </summary>
        public void Init()
        {
            foreach (SpriteResourceLoadData s in loadedData)
            {
                // Integer division truncates: id 1203 gives class 12, and the default id -1 gives
                // class 0.
                int clsId = s.id / 100;

                List<SpriteResourceLoadData> dataList = null;
                AttachDatabase attachDatabase = null;

                // The table and the list for a class are created together the first time its class
                // id appears, so Init keeps both dictionaries on the same keys.
                if ((attachDatabase = GetDb(clsId)) != null)
                {
                    attachDatabase.Add(s);
                }
                else
                {
                    attachDatabase = new AttachDatabase();
                    attachDatabase.Add(s);
                    database.Add(clsId, attachDatabase);
                }


                if ((dataList = GetData(clsId)) != null)
                {
                    dataList.Add(s);
                }
                else
                {
                    dataList = new List<SpriteResourceLoadData>
                    {
                        s
                    };
                    lib.Add(clsId, dataList);
                }
            }
        }

        /// <summary>
        /// Returns null for a class with no entries.
        /// </summary>
        public AttachDatabase GetDb(int id)
        {
            AttachDatabase ad = null;
            if (database.TryGetValue(id, out ad))
                return ad;
            else
                return null;
        }
        public List<SpriteResourceLoadData> GetData(int id)
        {
            List<SpriteResourceLoadData> clsSpriteResource = null;
            if (lib.TryGetValue(id, out clsSpriteResource))
                return clsSpriteResource;

            else
                return null;
        }
    }
    /// <summary>
    /// Same grouping as WorkerAttachmentSprite, applied to weapon sprites.
    /// </summary>
    public class WorkerWeaponSprite : WorkerEquipmentSprite
    {
        //EquipmentSpriteLibId2, 실제 데이터
        public Dictionary<int, List<SpriteResourceLoadData>> lib = new Dictionary<int, List<SpriteResourceLoadData>>();
        //더 빠른 검색용
        public Dictionary<int, WeaponDatabase> database = new Dictionary<int, WeaponDatabase>();

        public class WeaponDatabase
        {
            Dictionary<string, Sprite> data = new Dictionary<string, Sprite>();

            public bool GetSprite(string name, out Sprite sprite)
            {
                return data.TryGetValue(name, out sprite);
            }

            /// <summary>
            /// Same rules as AttachDatabase.Add, except that a failed single sprite logs only the
            /// exception.
            /// </summary>
            public void Add(SpriteResourceLoadData s)
            {
                if (s is AtlasLoadData)
                {
                    AtlasLoadData atladLoadData = s as AtlasLoadData;

                    foreach (Sprite sprite in atladLoadData.sprites)
                    {
                        try
                        {
                            data.Add(sprite.name, sprite);
                        }
                        catch (System.Exception e)
                        {
                            Debug.LogError(e);
                        }
                    }
                }
                else if (s is SpriteLoadData)
                {
                    try
                    {
                        data.Add((s as SpriteLoadData).sprite.name, (s as SpriteLoadData).sprite);
                    }
                    catch (System.Exception e)
                    {
                        Debug.LogError(e);
                    }
                }
            }
        }
        public void Init()
        {
            foreach (SpriteResourceLoadData s in loadedData)
            {
                // Same class-id rule as attachments: id 2507 belongs to class 25.
                int clsId = s.id / 100;

                List<SpriteResourceLoadData> dataList = null;
                WeaponDatabase weaponDatabase = null;

                if ((weaponDatabase = GetDb(clsId)) != null)
                {
                    weaponDatabase.Add(s);
                }
                else
                {
                    weaponDatabase = new WeaponDatabase();
                    weaponDatabase.Add(s);
                    database.Add(clsId, weaponDatabase);
                }


                if ((dataList = GetData(clsId)) != null)
                {
                    dataList.Add(s);
                }
                else
                {
                    dataList = new List<SpriteResourceLoadData>
                    {
                        s
                    };
                    lib.Add(clsId, dataList);
                }
            }
        }

        public WeaponDatabase GetDb(int id)
        {
            WeaponDatabase ad = null;
            if (database.TryGetValue(id, out ad))
                return ad;
            else
                return null;
        }
        public List<SpriteResourceLoadData> GetData(int id)
        {
            List<SpriteResourceLoadData> clsSpriteResource = null;
            if (lib.TryGetValue(id, out clsSpriteResource))
                return clsSpriteResource;

            else
                return null;
        }
    }

    #endregion
}
