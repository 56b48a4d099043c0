/*
 * Loads a sprite by key onto this object's SpriteRenderer or Image, picking the path from the
 * common or per-sefira table and the current language. spriteSrc turns the key into a path, and
 * LoadSprite builds the full resource path and sets the sprite. For sefira-linked objects,
 * LoadSefiraData loads one sprite per sefira into sefiraData so that ChangeSefira can swap between
 * them later. Loading runs in Start only in play mode, and again whenever the language-change
 * notice arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class SpriteLoadScript : MonoBehaviour, IObserver
{
    public const string defaultSrc = "Sprites/UI/_common/";
    public const string sefiraSrc = "Sprites/UI/_sefira/";

    // 키 값
    public string key;
    
    // 로드되었는지 체크
    public bool isLoaded;

    // 실제로 로드된 위치
    [HideInInspector]
    public string _spriteSrc = string.Empty;

    // 언어 태그를 붙일지 여부
    public bool attachTag;

    // 세피라 정보
    public SefiraEnum hasSefira = SefiraEnum.DUMMY;
    /// <summary>
    /// Filled only by LoadSefiraData, so it stays null for objects that use the common table.
    /// </summary>
    private SefiraLinkedSprite sefiraData;

    /// <summary>
    /// When false, Start leaves loading to an explicit LoadSprite or ForcelyLoad call.
    /// </summary>
    public bool loadedByStart = true;

    /// <summary>
    /// 렌더링되는 스프라이트
    /// </summary>
    public virtual Sprite renderedSprite
    {
        get
        {
            // A SpriteRenderer takes priority over an Image; with neither, the getter returns null
            // and the setter does nothing.
            var sr = gameObject.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                return sr.sprite;
            }

            var im = gameObject.GetComponent<Image>();
            if (im != null)
            {
                return im.sprite;
            }

            return null;
        }
        set
        {
            var sr = gameObject.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                sr.sprite = value;
                return;
            }

            var im = gameObject.GetComponent<Image>();
            if (im != null)
            {
                im.sprite = value;
                return;
            }
        }
    }

    /// <summary>
    /// 현재 언어
    /// </summary>
    public string currentLanguage
    {
        get
        {
            return GlobalGameManager.instance.GetCurrentLanguage();
        }
    }
    
    /// <summary>
    /// 로딩될 스프라이트 위치
    /// </summary>
    [HideInInspector]
    public virtual string spriteSrc
    {
        get
        {
            if (hasSefira == SefiraEnum.DUMMY)
            {
                // The looked-up path is stored in _spriteSrc, so the manager is asked only while
                // it is empty.
                if (_spriteSrc == string.Empty)
                {
                    _spriteSrc = SpriteLoadManager.instance.GetCommonSrc(key);
                }
            }
            else
            {
                if (_spriteSrc == string.Empty)
                {
                    try
                    {
                        _spriteSrc = SpriteLoadManager.instance.GetSefiraSrc(key);
                    }
                    catch(System.Exception)
                    {
                        // On a missing key, the names of this object and all its parents are
                        // logged to locate it, and _spriteSrc stays empty.
                        Transform t = this.transform;

                        while (t != null)
                        {
                            Debug.Log(t.gameObject.name);
                            t = t.parent;
                        }
                    }
                }
            }

            // The language is appended to the returned path, so the path icon/start with language en
            // becomes icon/start_en.
            if (attachTag)
            {
                return _spriteSrc + "_" + GlobalGameManager.instance.GetCurrentLanguage();
            }

            return _spriteSrc;
        }
    }

    /// <summary>
    /// 키 값을 설정함
    /// </summary>
    public void SetKey(string k)
    {
        this.key = k;
    }

    /// <summary>
    /// 스프라이트를 로드하고 셋팅함
    /// </summary>
    public virtual void LoadSprite()
    {
        string srcString = string.Empty;

        switch (hasSefira)
        {
            case SefiraEnum.DUMMY:
                // For example, language en and path icon/start give
                // Sprites/UI/_common/en/icon/start.
                srcString = SpriteLoadScript.defaultSrc + currentLanguage + "/" + spriteSrc;
                
                Sprite s = null;
                // Resources.Load returns null when no asset exists at the path, and the current
                // sprite is then kept.
                s = Resources.Load<Sprite>(srcString);

                // 스프라이트 셋팅
                if (s != null)
                {
                    this.renderedSprite = s;
                }
                
                break;
                
            // Only these three values load per-sefira sprites; any other value except DUMMY logs
            // and returns with isLoaded left false.
            case SefiraEnum.MALKUT:
            case SefiraEnum.YESOD:
            case SefiraEnum.NETZACH:
                LoadSefiraData();
                break;

            default:
                Debug.LogError("error plase check src or key" + System.Environment.NewLine + "src : " + spriteSrc + " || key : " + key);
                return;
        }

        isLoaded = true;
    }

    /// <summary>
    /// 세피라 데이터를 로드함
    /// </summary>
    public virtual void LoadSefiraData()
    {
        // Tries every sefira in the manager's list, not just hasSefira, so that ChangeSefira can
        // switch later without reloading. A failure for one sefira is logged and the loop
        // continues.
        if (sefiraData != null)
        {
            sefiraData.list.Clear();
        }

        foreach (Sefira sefira in SefiraManager.instance.sefiraList)
        {
            try
            {
                string srcString = SpriteLoadScript.sefiraSrc + sefira.name + "/" + currentLanguage + "/" + spriteSrc;

                Sprite s = Resources.Load<Sprite>(srcString);

                // 스프라이트 셋팅
                if (s != null)
                {
                    if (sefiraData == null)
                    {
                        sefiraData = new SefiraLinkedSprite();
                    }

                    SefiraEnum e = SefiraName.GetSefiraEnum(sefira.name);
                    // Entries are appended after the list is cleared at the start of each call, and
                    // GetSprite returns the first match in insertion order.
                    sefiraData.AddSefiraData(e, s);

                    // Only the sprite for the current sefira is shown; the others are stored.
                    if (hasSefira == e)
                    {
                        this.renderedSprite = s;
                    }
                }
            }
            catch (System.Exception e)
            {
                Debug.Log(e);
            }
        }
    }
    
	void Start () 
    {
        // Because of ExecuteInEditMode, Start also runs in the editor, and loading is skipped
        // there.
        if (!Application.isPlaying)
            return;

        if (loadedByStart)
        {
            LoadSprite();
        }
	}
	
	void Update ()
    {
	}

    void Awake()
    {
        // Registers for language changes so that OnNotice can reload; OnDestroy removes the same
        // registration.
        Notice.instance.Observe(NoticeName.LanaguageChange, this);
    }

    void OnDestroy()
    {
        Notice.instance.Remove(NoticeName.LanaguageChange, this);
    }

    public void OnEnable()
    {

    }

    public void ForcelyLoad()
    {
        LoadSprite();
    }

    public void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.LanaguageChange)
        {
            LoadSprite();
        }
    }

    /// <summary>
    /// 세피라의 상태에 따라 스프라이트가 바뀜
    /// </summary>
    public virtual void ChangeSefira(SefiraEnum target)
    {
        if (!isLoaded)
        {
            LoadSprite();
        }

        // This stays null for DUMMY objects or when no sefira sprite loaded, so the call then does
        // nothing.
        if (sefiraData == null)
        {
            return;
        }

        Sprite s = sefiraData.GetSprite(target);

        // If the target has no sprite, both the shown sprite and hasSefira stay unchanged.
        if (s != null)
        {
            renderedSprite = s;
            hasSefira = target;
        }
    }

    /// <summary>
    /// 세피라 별로 붙은 스프라이트
    /// </summary>
    [System.Serializable]
    public class SefiraLinkedSprite
    {
        [System.Serializable]
        public class TargetSefira
        {
            public SefiraEnum sefira;
            public Sprite sprite;
        }

        public List<TargetSefira> list = new List<TargetSefira>();

        public void AddSefiraData(SefiraEnum sefira, Sprite s)
        {
            TargetSefira t = new TargetSefira();
            t.sefira = sefira;
            t.sprite = s;
            list.Add(t);
        }

        /// <summary>
        /// Linear search that returns null when the sefira has no entry.
        /// </summary>
        public Sprite GetSprite(SefiraEnum curret)
        {
            TargetSefira targetSefira = null;
            foreach (TargetSefira s in list)
            {
                if (s.sefira == curret)
                {
                    targetSefira = s;
                    break;
                }
            }

            if (targetSefira != null)
                return targetSefira.sprite;
            else
            {
                return null;
            }
        }
    }
}
