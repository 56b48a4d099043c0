/*
 * Shows, on the attached Text, the entry from a per-language list that matches the game's current
 * language. The text is set once in Start and again whenever OnLanguageChanged is called, both
 * through SetText, which reads the language from GlobalGameManager at each call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextLanguageExchangeScript : MonoBehaviour, ILanguageLinkedData
{
    [Serializable]
    public class LanguageData
    {
        public string language;
        public string context;
    }

	public List<LanguageData> list;

    void Start()
	{
		SetText();
	}

	void SetText()
	{
		string language = GlobalGameManager.instance.GetCurrentLanguage();
		// Every entry is checked, so when two entries share a language the later one wins; with no
		// match the text keeps its previous value.
		foreach(var e in list)
		{
			if (e.language == language)
			{
				this.GetComponent<Text>().text = e.context;
			}
		}
	}

	// Update is called once per frame
	void Update () {
	}

	public void OnLanguageChanged()
	{
		SetText();
	}
}
