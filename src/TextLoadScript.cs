using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextLoadScript : MonoBehaviour, ILanguageLinkedData, IObserver
{
    public string domain;
    public string key;

    private string oldLanguage = string.Empty;

    private Text text
    {
        get
        {
            return gameObject.GetComponent<Text>();
        }
    }

    /// <summary>
    /// 언어가 변경되면, 텍스트가 다시 로드됩니다.
    /// </summary>
    public void OnLanguageChanged()
    {
        LoadText();
    }

    void Start()
    {
        LoadText();
    }

    void Awake()
    {
        // Subscribing in Awake and unsubscribing in OnDestroy keeps the observer registered even
        // while the object is disabled, so a hidden label still reloads on a language change.
        Notice.instance.Observe(NoticeName.LanaguageChange, this);
    }

    void OnDestroy()
    {
        Notice.instance.Remove(NoticeName.LanaguageChange, this);
    }

    /// <summary>
    ///  key값으로 텍스트를 읽어옵니다.
    /// </summary>
    /// <param name="key">텍스트 Data Model의 Key</param>
    public void ReLoadText(string key)
    {
        this.key = key;
        LoadText();
    }

    private void LoadText()
    {
        // The lookup key is domain and key joined by '@', so domain "ui" and key "ok" become
        // "ui@ok"; ReLoadText stores its key parameter in the key field before loading.
        text.text =  LocalizeTextDataModel.instance.GetText(string.Format("{0}@{1}", domain, key));
    }

    public void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.LanaguageChange)
        {
            OnLanguageChanged();
        }
    }
}
