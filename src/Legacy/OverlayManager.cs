/*
 * Holds tooltip text in three keyed tables (random, normal and common) behind a singleton that is
 * created on first use, and pushes the chosen text into OverlayObject targets. LoadData fills each
 * table from parallel key and value lists, clearing it first. The random and normal lookups log an
 * error and return null on a missing key, and every SetOverlayObject overload then returns without
 * touching the target. SetAgentDescription builds keys from statKey names, which LoadData sets,
 * plus a digit derived from each agent level, and writes a random line and level label into the
 * agent model.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Legacy
{
    public class OverlayManager
    {
        public class OverlayElement
        {

        }
        //데이터 타입 클래스
        public class OverlayDesc
        {
            /// <summary>
            /// The base version stores nothing, and GetData below always returns null, so a
            /// subclass has to override both to hold data.
            /// </summary>
            public virtual void AddElement(string key,OverlayElement element)
            {

            }
            
            public virtual OverlayElement GetData(string key)
            {
                return null;
            }
        }
        //Random Description Data를 저장하는 클래스
        public class OverlayRandomDescElement
        {
            #region private
            
            /// <summary>
            /// Candidate lines for one key and level; GetRandomDescIndex and GetDesc index into
            /// this list.
            /// </summary>
            private List<string> description;
            #endregion

            public string levelString;

            public OverlayRandomDescElement(string level,string[] randomDesc)
            {
                this.levelString = level;
                // Copies the array into a new list, so later edits to randomDesc do not show here;
                // a null array makes the List constructor throw.
                this.description = new List<string>(randomDesc);
            }
            /// <summary>
            /// Reports 0 for an unset list instead of throwing, so callers can treat that case as
            /// empty.
            /// </summary>
            public int Length
            {
                get
                {
                    if(this.description == null)
                    {
                        Debug.Log("Not Initiailized");
                        return 0;
                    }
                    else
                    {
                        return this.description.Count;
                    }
                }
            }
            /// <summary>
            /// Unity's integer Random.Range excludes its upper bound, so with 3 lines the result is
            /// 0, 1 or 2; on an empty list it returns 0, which GetDesc then rejects with an empty
            /// string.
            /// </summary>
            public int GetRandomDescIndex()
            {
                if (this.Length == 0)
                    return 0;
                int index = Random.Range(0, this.Length);
                return index;
            }

            /// <summary>
            /// Only the upper bound is checked: with Length 3, index 3 logs and returns
            /// string.Empty rather than throwing.
            /// </summary>
            public string GetDesc(int index)
            {
                if(index >= this.Length)
                {
                    Debug.Log("Error in Check Range for RandomDesc");
                    return string.Empty;
                }
                return this.description[index];
            }
        }

        /// <summary>
        /// A named group of ElementData entries keyed by each entry's own name field, looked up by
        /// a child key.
        /// </summary>
        public class OverlayNormalDescElement
        {
            public class ElementData
            {
                public string name;
                public string desc;
                public string detail;
                public ElementData(string name,string desc,string detail)
                {
                    this.name = name;
                    this.desc = desc;
                    this.detail = detail;
                }
            }

            public string name;
            public Dictionary<string, ElementData> lib = new Dictionary<string, ElementData>();

            /// <summary>
            /// Each entry is stored under data.name, so two entries with the same name make
            /// Dictionary.Add throw, and a null array throws in the foreach.
            /// </summary>
            public OverlayNormalDescElement(string n,ElementData[] ary)
            {
                this.name = n;
                foreach(ElementData data in ary)
                {
                    
                    string key = data.name;
                    this.AddElement(key, data);
                }
            }

            private void AddElement(string key,ElementData target)
            {
                lib.Add(key, target);
            }

            /// <summary>
            /// A missing child key logs both the group name and the key, then returns null; callers
            /// check for null and skip the update.
            /// </summary>
            public ElementData GetNormalData(string childKey)
            {
                ElementData targetData = null;
                if(this.lib.TryGetValue(childKey,out targetData))
                {
                    return targetData;
                }
                else
                {
                    Debug.LogError("Cannot find Normal Desc Data in " + name + " " + childKey);
                    return null;
                }
            }
        }

        /// <summary>
        /// Plain holder for one common entry; OverlayCommonDesc reads only desc and detail from it.
        /// </summary>
        public class OverlayCommonDescElement
        {
            public string name;
            public string desc;
            public string detail;
            public string context;
            
            public OverlayCommonDescElement(string n ,string desc,string detail,string context)
            {
                this.name = n;
                this.desc = desc;
                this.detail = detail;
                this.context = context;
            }
        }

        /// <summary>
        /// Table of random-line groups; LoadRandomDescData keys it by entries built from statKey
        /// plus a digit, such as "health1".
        /// </summary>
        public class OverlayRandomDesc
        {
            public Dictionary<string, OverlayRandomDescElement> lib = new Dictionary<string, OverlayRandomDescElement>();

            /// <summary>
            /// Dictionary.Add throws on a duplicate key; the loader clears the table before
            /// refilling it, so reloading the same keys does not throw.
            /// </summary>
            public void AddElement(string key,OverlayRandomDescElement element)
            {
                lib.Add(key, element);
            }

            public OverlayRandomDescElement GetData(string key)
            {
                OverlayRandomDescElement target = null;
                if (lib.TryGetValue(key,out target))
                {
                    
                    return target;
                }
                else
                {
                    Debug.LogError("Error in founding Random Desc : " + key);
                    return null;
                }
            }

            /// <summary>
            /// Picks a random line and sends it through OverlayObject.SetText(string), which stores
            /// the same text as both main and detail text and clears that object's hasDetail.
            /// </summary>
            public void SetOverlayObject(OverlayObject target,string key)
            {
                OverlayRandomDescElement element = GetData(key);
                

                if (element == null)
                    return;

                int index = element.GetRandomDescIndex();
                target.SetText(element.GetDesc(index));

            }
            /// <summary>
            /// The caller chooses the line; an index at or past Length shows an empty string
            /// instead of throwing.
            /// </summary>
            public void SetOverlayObject(OverlayObject target,string key,int index)
            {
                OverlayRandomDescElement element = GetData(key);
                if (element == null)
                    return;
                
                string desc =element.GetDesc(index);
                target.SetText(desc);

            }
        }


        /// <summary>
        /// Two-level lookup: the outer key picks a group and childKey picks an entry inside it.
        /// </summary>
        public class OverlayNormalDesc
        {
            /// <summary>
            /// Key => GameObject name
            /// </summary>
            public Dictionary<string, OverlayNormalDescElement> lib = new Dictionary<string, OverlayNormalDescElement>();

            /// <summary>
            /// Throws on a duplicate key, like the other tables.
            /// </summary>
            public void AddElement(string key,OverlayNormalDescElement desc)
            {
                lib.Add(key, desc);
            }
            public OverlayNormalDescElement GetData(string key)
            {
                OverlayNormalDescElement target = null;
                if (lib.TryGetValue(key, out target))
                {
                    return target;
                }
                else
                {
                    Debug.LogError("Error in founding Normal Desc : " + key );
                    return null;
                }
            }

            /// <summary>
            /// Sends both desc and detail, so the target can later swap to its detail text.
            /// </summary>
            public void SetOverlayObject(OverlayObject target,string key,string childKey)
            {
                OverlayNormalDescElement element = this.GetData(key);
                
                if (element == null)
                    return;

                OverlayNormalDescElement.ElementData data = element.GetNormalData(childKey);
                if (data == null)
                    return;
                target.SetText(data.desc, data.detail);
            }

            /// <summary>
            /// With hasDetail false, only desc is sent, and the target's single-string SetText uses
            /// it for the detail text as well.
            /// </summary>
            public void SetOverlayObject(OverlayObject target, string key, string childKey,bool hasDetail)
            {
                OverlayNormalDescElement element = this.GetData(key);

                if (element == null)
                    return;

                OverlayNormalDescElement.ElementData data = element.GetNormalData(childKey);

                if (data == null)
                    return;

                if(hasDetail)
                    target.SetText(data.desc, data.detail);
                else
                    target.SetText(data.desc);
                
            }

            

        }

        /// <summary>
        /// Unlike the other two tables, a missing key here returns null silently, without logging.
        /// </summary>
        public class OverlayCommonDesc
        {
            /// <summary>
            /// key => detailName;
            /// </summary>
            public Dictionary<string, OverlayCommonDescElement> lib = new Dictionary<string, OverlayCommonDescElement>();

            /// <summary>
            /// Throws on a duplicate key.
            /// </summary>
            public void AddElement(string key, OverlayCommonDescElement desc)
            {
                lib.Add(key, desc);
            }

            public OverlayCommonDescElement GetData(string key)
            {
                OverlayCommonDescElement element;
                if (lib.TryGetValue(key, out element))
                {
                    return element;
                }
                else
                    return null;
            }

            /// <summary>
            /// Shows desc and detail for the key; an unknown key leaves the target as it was.
            /// </summary>
            public void SetOverlayObject(OverlayObject target,string key)
            {
                OverlayCommonDescElement element = GetData(key);
                if (element == null)
                    return;
                target.SetText(element.desc, element.detail);
            }

            /// <summary>
            /// Clears the target's detail flag before showing desc alone, so only the short text is
            /// sent.
            /// </summary>
            public void SetOverlayObjectSimple(OverlayObject target, string key)
            {
                OverlayCommonDescElement element = GetData(key);
                if (element == null)
                    return;
                target.hasDetail = false;
                target.SetText(element.desc);
            }
        }
        


        //Setting
        private static OverlayManager _instance;
        /// <summary>
        /// Created lazily on first access; the constructor is private, so this property is the only
        /// way to obtain a manager.
        /// </summary>
        public static OverlayManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new OverlayManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Becomes true once LoadData has run, even if a count mismatch left one of the tables
        /// empty.
        /// </summary>
        private bool _isLoaded;       
        public bool isLoaded
        {
            get
            {
                return _isLoaded;
            }
        }

        /// <summary>
        /// The three tables are created once per manager, and the loaders clear and refill them
        /// rather than replacing them.
        /// </summary>
        public OverlayRandomDesc randomLib = new OverlayRandomDesc();
        public OverlayNormalDesc normalLib = new OverlayNormalDesc();
        public OverlayCommonDesc commonLib = new OverlayCommonDesc();
        /// <summary>
        /// 0 => hp , 1 => mental , 2 => speed , 3 => workSpeed
        /// </summary>
        public string[] statKey = new string[4];

        /// <summary>
        /// Private constructor, which forces use of the instance property.
        /// </summary>
        private OverlayManager()
        {
            this._isLoaded = false;
        }
        /// <summary>
        /// The normal, random and common tables load in that order, each independently, and statKey
        /// is filled only afterwards. Before the first call, statKey entries are null, so
        /// SetAgentDescription would build keys that are only the digit, such as "2".
        /// </summary>
        public void LoadData(List<string> nKey,List<string> rKey,List<string> cKey, List<OverlayNormalDescElement> nDesc,List<OverlayRandomDescElement> rDesc,List<OverlayCommonDescElement> cDesc)
        {
            //Load data
            LoadNormalDescData(nKey, nDesc);
            // Runs even if the normal table failed to load, because each loader reports and
            // returns on its own.
            LoadRandomDescData(rKey, rDesc);
            LoadCommonDescData(cKey, cDesc);
            // Set before statKey is written; nothing here reads the flag in between.
            this._isLoaded = true;

            //StatKey 반영
            this.statKey[0] = "health"; //체력
            this.statKey[1] = "mental"; //정신력
            this.statKey[2] = "speed"; //이동속도
            this.statKey[3] = "workSpeed"; //작업속도
        }


        /// <summary>
        /// Clears before checking the counts, so a mismatch (for example, 3 keys and 2 elements)
        /// leaves the table empty rather than stale. Keys pair with elements by position.
        /// </summary>
        private void LoadNormalDescData(List<string> keyList,List<OverlayNormalDescElement> normalList)
        {
            normalLib.lib.Clear();

            int index = 0;
            if(keyList.Count != normalList.Count)
            {
                Debug.Log("Error in initializing normal desc");
                return;
            }
            for(; index < keyList.Count; index++)
            {
                normalLib.AddElement(keyList[index], normalList[index]);
            }
        }

        /// <summary>
        /// Same clear-check-fill order as the normal loader, pairing keyList[i] with randomList[i].
        /// </summary>
        private void LoadRandomDescData(List<string> keyList, List<OverlayRandomDescElement> randomList)
        {
            int index = 0;
            randomLib.lib.Clear();
            if (keyList.Count != randomList.Count)
            {
                Debug.Log("Error in initializing random desc");
                return;
            }
            for (; index < keyList.Count; index++)
            {
                randomLib.AddElement(keyList[index], randomList[index]);
            }
        }

        /// <summary>
        /// Same clear-check-fill order; a mismatch leaves the common table empty.
        /// </summary>
        private void LoadCommonDescData(List<string> keyList,List<OverlayCommonDescElement> commonList)
        {
            int index = 0;
            commonLib.lib.Clear();
            if (keyList.Count != commonList.Count)
            {
                Debug.Log("Error in initializing random desc");
                return;
            }
            for (; index < keyList.Count; index++)
            {
                commonLib.AddElement(keyList[index], commonList[index]);
            }
        }

        ///<summary>
        ///Agent 능력치별 Random Description 설정
        ///</summary>
        public void SetAgentDescription(AgentModel model)
        {
            // Turns each level into a key digit with 2 - level: level 0 gives 2, 1 gives 1 and 2
            // gives 0, so an hp level of 0 looks up "health2".
            int[] index = new int[4];
            index[0] = 2 - model.levelSetting.hp;
            index[1] = 2 - model.levelSetting.mental;
            index[2] = 2 - model.levelSetting.movementSpeed;
            index[3] = 2 - model.levelSetting.workSpeed;

            // Slot i of randomOverlay and randomLevel pairs with statKey[i]: 0 health, 1 mental, 2
            // speed, 3 workSpeed.
            for (int i = 0; i < 4;i++)
            {
                OverlayRandomDescElement element = randomLib.GetData(statKey[i] + index[i]);
                // A missing key is logged twice, once by GetData and once here, and that slot of
                // the model keeps its previous value.
                if (element == null)
                {
                    Debug.Log(statKey[i]+"" + " is Not Founded");
                }
                else
                {
                    // The random index here is computed directly rather than through
                    // GetRandomDescIndex; with an empty element the index is 0, and GetDesc
                    // returns an empty string.
                    model.randomOverlay[i] = element.GetDesc(Random.Range(0, element.Length));
                    model.randomLevel[i] = element.levelString;
                }
            }
        }

   
    }
}
