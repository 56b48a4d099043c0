/*
 * Keeps a Text component's font matched to the current language. On enable it subscribes to
 * language-change notices and applies the font of its type from the current language font set. On
 * disable it unsubscribes. Languages listed in IgnoreLanguage leave the font untouched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class FontLoadScript : MonoBehaviour, ILanguageLinkedData, IObserver
{
    public FontType neededType;

    private Text _text;
    Text text
    {
        get
        {
            if (_text == null)
            {
                _text = gameObject.GetComponent<Text>();
            }
            return _text;
        }
    }

    private Font _font;
    /// <summary>
    /// Each read fetches the font again from the current language set, so it reflects the language
    /// in effect at that moment.
    /// </summary>
    Font font
    {
        get
        {
            LoadFontData();
            return _font;
        }
    }

    bool failOnEnable;

    /// <summary>
    /// CheckIgnore updates this on each language change, so it clears again once the current
    /// language is no longer in IgnoreLanguage.
    /// </summary>
    bool ignoreChange = false;

    public List<string> IgnoreLanguage;

    public void OnLanguageChanged()
    {
        CheckIgnore();
        if(ignoreChange) { 
            return;
        }
        // A null reference thrown while loading or applying the font is caught and recorded in
        // failOnEnable instead of propagating.
        try
        {
            LoadFontData();
            SetFont();
            
        }
        catch (NullReferenceException)
        {
            failOnEnable = true;
        }
    }

    void Awake()
    {
        ignoreChange = false;
    }

    // Start is called before the first frame update
    void Start()
    {
        OnLanguageChanged();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnEnable()
    {
        Notice.instance.Observe(NoticeName.LanaguageChange, this);
        OnLanguageChanged();
    }

    void OnDisable()
    {
        Notice.instance.Remove(NoticeName.LanaguageChange, this);
    }

    void OnDestroy()
    {

    }

    void SetFont() {
        if(ignoreChange)
        {
            return;
        }
        text.font = font;
    }

    void LoadFontData()
    {
        var data = GlobalGameManager.currentLanguageFont.GetFont(neededType);
        var _font = data.font;
        this._font = _font;
    }

    #region INotice 내용
    public void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.LanaguageChange)
        {
            OnLanguageChanged();
        }
    }
    #endregion

    /// <summary>
    /// Sets ignoreChange to whether the current language is in IgnoreLanguage. Any exception while
    /// reading the language is swallowed and leaves the flag as it was.
    /// </summary>
    public void CheckIgnore()
    {
        if(IgnoreLanguage == null)
        {
            return;
        }
        try
        {
            if (IgnoreLanguage.Count > 0)
            {
                var language = GlobalGameManager.instance.GetCurrentLanguage();
                ignoreChange = IgnoreLanguage.Contains(language);
            }
        }
        catch (Exception)
        {

        }
    }
}
