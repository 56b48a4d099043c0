/*
 * Sets a Text's font to the Korean title font when it shows the Korean language name, and to the
 * English one otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class OptionUniqueFontScript : MonoBehaviour
{
    private Text text
    {
        get { return gameObject.GetComponent<Text>(); }
    }

    void Start()
    {
        Load();
    }

    public void Load()
    {
        // Load reads the current text, so it must run again whenever the text changes.
        if (text.text == SupportedLanguage.GetCurrentLanguageName("kr"))
        {
            
            var font = GlobalGameManager.instance.GetLanguageFont("kr");
            text.font = font.GetFont(FontType.TITLE).font;
        }
        
        else
        {
            var font = GlobalGameManager.instance.GetLanguageFont("en");
            text.font = font.GetFont(FontType.TITLE).font;
        }
    }

    void Update()
    {
    }
}
