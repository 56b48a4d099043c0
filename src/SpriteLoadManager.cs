/*
 * Holds, in one lazily created shared instance, the tables that map a sprite key to a resource
 * path or to a button image set, split into common and per-sefira tables. Init installs all four
 * tables at once and marks the manager loaded, and the lookups below then read them. Init must run
 * before any Get call, because the two path tables are null until then. Sprite components call
 * these lookups to find what to load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpriteLoadManager
{
    private static SpriteLoadManager _instance;

    public static SpriteLoadManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SpriteLoadManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// 로딩되었는지 체크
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
    /// 공용 리스트
    /// </summary>
    public Dictionary<string, string> commonLib;

    /// <summary>
    /// 세피라 리스트
    /// </summary>
    public Dictionary<string, string> sefiraLib;

    /// <summary>
    /// 세트 리스트
    /// </summary>
    public Dictionary<string, SpriteSetLoadedScript.SRC> commonSetDic = new Dictionary<string, SpriteSetLoadedScript.SRC>();

    public Dictionary<string, SpriteSetLoadedScript.SRC> sefiraSetDic = new Dictionary<string, SpriteSetLoadedScript.SRC>();

    /// <summary>
    /// 이닛 함수
    /// </summary>
    public void Init(Dictionary<string, string> common, Dictionary<string, string> sefira, Dictionary<string, SpriteSetLoadedScript.SRC> commonSetDic, Dictionary<string, SpriteSetLoadedScript.SRC> sefiraSetDic)
    {
        // The passed dictionaries are assigned by reference, so later changes the caller makes to
        // them are seen here.
        this._isLoaded = true;
        this.commonLib = common;
        this.sefiraLib = sefira;
        this.commonSetDic = commonSetDic;
        this.sefiraSetDic = sefiraSetDic;
    }

    /// <summary>
    /// 공용 스프라이트를 가지고 옴
    /// </summary>
    public string GetCommonSrc(string key)
    {
        string src = string.Empty;
        // On a missing key, TryGetValue sets src to null, so the caller gets null rather than an
        // empty string after the error is logged.
        if (!commonLib.TryGetValue(key, out src))
        {
            Debug.LogError("Cannot find in common lib about : " + key);
        }
        return src;
    }

    /// <summary>
    /// 세피라 스프라이트를 가지고 옴
    /// </summary>
    public string GetSefiraSrc(string key)
    {
        string src = string.Empty;
        if (!sefiraLib.TryGetValue(key, out src))
        {
            Debug.LogError("Cannot find in sefira lib about : " + key);
            // Unlike the common lookup, a miss here throws, and the spriteSrc getter catches it.
            throw new Exception();
        }
        return src;
    }

    public SpriteSetLoadedScript.SRC GetSefiraSetSRC(string key)
    {
        SpriteSetLoadedScript.SRC src = null;
        if (!sefiraSetDic.TryGetValue(key, out src))
        {
            Debug.LogError("Cannot find SpriteSetSRC in sefira lib about : " + key);
        }
        return src;
    }

    public SpriteSetLoadedScript.SRC GetCommonSetSRC(string key)
    {
        SpriteSetLoadedScript.SRC src = null;
        if (!commonSetDic.TryGetValue(key, out src))
        {
            Debug.LogError("Cannot find CommonSetSRC in sefira lib about : " + key);
        }
        return src;
    }
}
