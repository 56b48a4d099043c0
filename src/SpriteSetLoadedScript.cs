/*
 * Extends the sprite loader for buttons: a key maps to a set of normal, over and disabled image
 * names instead of one image. These become the button's shown sprite and its SpriteState. The set
 * comes lazily from the manager's common or per-sefira set table through src. LoadSprite fills the
 * button for common keys, and LoadSefiraData stores one set per sefira in sefiraState so that
 * ChangeSefira can swap the whole set. Update retries loading every frame in play mode until a
 * load succeeds.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class SpriteSetLoadedScript : SpriteLoadScript, IObserver
{
    /// <summary>
    /// 버튼
    /// </summary>
    public Button button
    {
        get
        {
            // Fetched on each access; RequireComponent keeps a Button present.
            return GetComponent<Button>();
        }
    }

    /// <summary>
    /// 로드된 버튼 이미지
    /// </summary>
    private SRC _src;

    /// <summary>
    /// 스프라이트
    /// </summary>
    public SRC src
    {
        get
        {
            // Cached after the first successful lookup; a missing key gives null, and the lookup
            // is repeated on the next access.
            if (_src == null)
            {
                if (hasSefira == SefiraEnum.DUMMY)
                {
                    _src = SpriteLoadManager.instance.GetCommonSetSRC(key);
                }
                else
                {
                    _src = SpriteLoadManager.instance.GetSefiraSetSRC(key);
                }
            }
            return _src;
        }
    }

    /// <summary>
    /// 세피라 데이터
    /// </summary>
    private SefiraLinkedSpriteState sefiraState;

    /// <summary>
    /// 버튼의 스텟
    /// </summary>
    public SpriteState state
    {
        get
        {
            // SpriteState is a struct, so callers copy it, change the copy and assign it back
            // through this setter for the button to see the change.
            return button.spriteState;
        }
        set
        {
            button.spriteState = value;
        }
    }

    /// <summary>
    /// 로드를 하고 셋팅함
    /// </summary>
    public override void LoadSprite()
    {
        string srcString = string.Empty;

        switch (hasSefira)
        {
            case SefiraEnum.DUMMY:
                srcString = defaultSrc + currentLanguage + "/";

                try
                {
                    // For example, language en, src btn/start and normal _n load
                    // Sprites/UI/_common/en/btn/start_n.
                    Sprite n = Resources.Load<Sprite>(srcString + src.src + src.normal);
                    Sprite o = Resources.Load<Sprite>(srcString + src.src + src.over);
                    Sprite d = Resources.Load<Sprite>(srcString + src.src + src.disabled);

                    SpriteState spriteState = state;
                    spriteState.highlightedSprite = o;
                    spriteState.disabledSprite = d;
                    // The pressed state shows the same sprite as the disabled state.
                    spriteState.pressedSprite = d;

                    renderedSprite = n;

                    state = spriteState;
                }
                catch (System.NullReferenceException e)
                {
                    // A missing set makes src null and throws above. Returning here skips setting
                    // isLoaded, so Update tries again next frame.
                    Debug.Log(e);
                    return;
                }
                break;

            case SefiraEnum.MALKUT:
            case SefiraEnum.YESOD:
            case SefiraEnum.NETZACH:
                // A missing set leaves isLoaded unset, so Update tries again next frame.
                if (src == null)
                    return;
                LoadSefiraData();
                break;

            default:
                Debug.LogError("error plase check src or key" + System.Environment.NewLine + " || key : " + key);
                return;
        }

        isLoaded = true;
    }

    /// <summary>
    /// 실행 중이면 스프라이트를 로드함
    /// </summary>
    void Start()
    {
        if (!Application.isPlaying)
            return;

        if (loadedByStart)
        {
            LoadSprite();
        }
    }

    /// <summary>
    /// 아직 로드되지 않았으면 로드함
    /// </summary>
    void Update()
    {
        if (!Application.isPlaying)
            return;

        // With loadedByStart false, Update never loads and leaves loading to explicit calls.
        if (!isLoaded)
        {
            if (loadedByStart)
            {
                LoadSprite();
            }
        }
    }

    /// <summary>
    /// 세피라 데이터 로드
    /// </summary>
    public override void LoadSefiraData()
    {
        // Every sefira in the list is tried, and an entry is stored even when some of its three
        // sprites did not load, in which case they are null.
        if (sefiraState != null)
        {
            sefiraState.list.Clear();
        }

        foreach (Sefira sefira in SefiraManager.instance.sefiraList)
        {
            try
            {
                // The path is the sefira root, the sefira name, the language and then the set's
                // src prefix, to which each state suffix is appended.
                string srcString = sefiraSrc + sefira.name + "/" + currentLanguage + "/" + src.src;

                Sprite normalSprite = Resources.Load<Sprite>(srcString + src.normal);
                Sprite overSprite = Resources.Load<Sprite>(srcString + src.over);
                Sprite disabled = Resources.Load<Sprite>(srcString + src.disabled);

                if (sefiraState == null)
                {
                    sefiraState = new SefiraLinkedSpriteState();
                }
                SefiraEnum e = SefiraName.GetSefiraEnum(sefira.name);
                sefiraState.AddSefiraData(e, normalSprite, overSprite, disabled);

                // 세피라에 일치할 때
                if (hasSefira == e)
                {
                    SpriteState s = state;
                    s.highlightedSprite = overSprite;
                    s.disabledSprite = disabled;
                    s.pressedSprite = disabled;

                    renderedSprite = normalSprite;

                    state = s;
                }
            }
            catch (System.Exception e)
            {
                // A failure for one sefira, such as a null src, is logged and the loop continues
                // with the next.
                Debug.Log(e);
            }
        }
    }

    /// <summary>
    /// 세피라 상태 변경
    /// </summary>
    public override void ChangeSefira(SefiraEnum target)
    {
        if (!isLoaded)
        {
            LoadSprite();
        }

        // This is null when hasSefira is DUMMY or every sefira failed, so the call then does
        // nothing.
        if (sefiraState == null)
        {
            return;
        }

        SefiraLinkedSpriteState.TargetSefiraSpriteSet scr = sefiraState.GetSpriteSet(target);

        // When the target has no stored set, the button keeps its current images. Unlike the base
        // class, hasSefira is not updated here in either case.
        if (scr != null)
        {
            SpriteState spriteState = state;
            spriteState.highlightedSprite = scr.over;
            spriteState.disabledSprite = scr.disabled;
            spriteState.pressedSprite = scr.disabled;

            renderedSprite = scr.normal;

            state = spriteState;
        }
    }

    /// <summary>
    /// 세피라 세트 상태 저장용도
    /// </summary>
    public class SefiraLinkedSpriteState
    {
        /// <summary>
        /// 개별 세피라 상태
        /// </summary>
        public class TargetSefiraSpriteSet
        {
            public SefiraEnum sefira;
            public Sprite normal;
            public Sprite over;
            public Sprite disabled;
        }

        public List<TargetSefiraSpriteSet> list = new List<TargetSefiraSpriteSet>();

        /// <summary>
        /// 세피라들을 추가
        /// </summary>
        public void AddSefiraData(SefiraEnum sefira, Sprite norm, Sprite over, Sprite disable)
        {
            TargetSefiraSpriteSet t = new TargetSefiraSpriteSet();
            t.sefira = sefira;
            t.normal = norm;
            t.over = over;
            t.disabled = disable;

            list.Add(t);

        }
        /// <summary>
        /// 현재 세피라에 맞는 스프라이트셋을 반환함
        /// </summary>
        public TargetSefiraSpriteSet GetSpriteSet(SefiraEnum current)
        {
            TargetSefiraSpriteSet targetSefira = null;
            // Returns the first entry for the sefira, or null.
            foreach (TargetSefiraSpriteSet s in list)
            {
                if (s.sefira == current)
                {
                    targetSefira = s;
                    break;
                }
            }

            return targetSefira;
        }
    }

    /// <summary>
    /// 버튼 로드과 함께 사용되는 세트
    /// </summary>
    public class SRC
    {
        /// <summary>
        /// Shared path prefix; normal, over and disabled are each appended to it as a suffix.
        /// </summary>
        public string src;

        public string normal;

        public string over;

        public string disabled;
    }
}
