/*
 * Fills Unity dropdowns for resolution, texture quality, display mode and language, and forwards
 * each choice to OptionUI.Instance. Each Init clears and rebuilds the options in index order and
 * then sets the caption, so a selected index maps back to a list or dictionary entry. Texture and
 * display labels come from localization keys by position, and their starting selection comes from
 * GameSettingModel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#region 해상도 설정
public class ResolutionDropdown : MonoBehaviour
{
    public const string Displayformat = "{0}x{1}";
    public Dropdown dropDown;
    /// <summary>
    /// Keys are the dropdown option indices, assigned from 0 in the order the options are added.
    /// </summary>
    Dictionary<int, Resolution> resolutions = new Dictionary<int, Resolution>();

    // Use this for initialization
    void Start()
    {
        Init();
    }

    public void Init()
    {
        dropDown.ClearOptions();
        resolutions.Clear();

        int resolutionIndex = 0;
        int currentIndex = 0;

        var currentResolution = new Resolution
        {
            width = Screen.width,
            height = Screen.height
        };

        // Screen.resolutions can repeat a size at different refresh rates, for example 1920x1080
        // at 60 and 144 Hz. Only width and height are compared, so the repeat is skipped and the
        // keys stay contiguous.
        foreach (var r in Screen.resolutions)
        {
            var already = false;

            foreach (var t in resolutions)
            {
                var existing = t.Value;

                if (existing.height == r.height)
                {
                    if (t.Value.width == r.width)
                    {
                        already = true;
                        break;
                    }
                }
            }

            if (already) continue;

            resolutions.Add(resolutionIndex, r);

            if (currentResolution.width == r.width && currentResolution.height == r.height)
            {
                currentIndex = resolutionIndex;
            }

            dropDown.options.Add(new Dropdown.OptionData(GetText(r)));

            resolutionIndex++;
        }
        
        // The caption shows the actual window size from Screen.width and Screen.height, even when
        // that size is not among the listed options.
        dropDown.value = currentIndex;
        dropDown.captionText.text = GetText(currentResolution);
    }

    string GetText(Resolution r)
    {
        return string.Format(Displayformat, r.width, r.height);
    }

    public void OnSetValue(int i)
    {
        // The dropdown index equals the dictionary key, because Init assigned both together.
        var r = resolutions[i];
        dropDown.captionText.text = GetText(r);
        OptionUI.Instance.OnSetResolution(r);
    }

}
#endregion



#region 텍스처 퀼리티 설정
public class TextureDropdown : MonoBehaviour
{
    public enum TexutureLevel
    {
        HIGH, MIDDLE, LOW
    }

    public Dropdown dropDown;
    public Dictionary<int, string> labelText = new Dictionary<int, string>();

    static string[] localize = new string[]
    {
        "Option_Texture_High",
        "Option_Texture_Middle",
        "Option_Texture_Low"
    };


    public void Init()
    {
        dropDown.ClearOptions();
        // Runs from HIGH (0) to LOW (2), giving three options in the same order as the localize
        // keys.
        for (int i = 0; i <= (int)TexutureLevel.LOW; i++)
        {
            dropDown.options.Add(new Dropdown.OptionData(GetText(i)));
        }

        SetInitialWindow();
    }

    void Update()
    {
    }

    public string GetText(int index)
    {
        return LocalizeTextDataModel.instance.GetText(localize[index]);
    }

    public void OnSetValue(int i)
    {
        Debug.Log("OnSetWindowType : " + (TexutureLevel)i);
        dropDown.captionText.text = GetText(i);
        OptionUI.Instance.OnSetTextureQuality(i);
    }

    /// <summary>
    /// Sets both value and caption from the stored quality, whose number must be 0 to 2 to index
    /// localize.
    /// </summary>
    public void SetInitialWindow()
    {
        int curr = GameSettingModel.instance.GetCurrentTextureQuality();
        dropDown.value = curr;
        dropDown.captionText.text = GetText(curr);
    }
}

#endregion



#region 윈도우 타입 설정
public class DisplayDropdown : MonoBehaviour
{
    public Dropdown dropDown;
    public Dictionary<int, string> labelText = new Dictionary<int, string>();

    static string[] localize = new string[]
    {
        "Option_Display_Window",
        "Option_Display_Fullscreen"
    };


    public void Init()
    {
        dropDown.ClearOptions();
        for (int i = 0; i <= 1; i++)
        {
            dropDown.options.Add(new Dropdown.OptionData(GetText(i)));
        }

        SetInitialWindow();
    }

    void Update()
    {
    }

    public string GetText(int index)
    {
        return LocalizeTextDataModel.instance.GetText(localize[index]);
    }

    public void OnSetValue(int i)
    {
        Debug.Log("OnSetWindowType : " + (GameFullScreenMode)i);
        dropDown.captionText.text = GetText(i);
        OptionUI.Instance.OnSetDisplayMode(i);
    }

    public void SetInitialWindow()
    {
        GameFullScreenMode current = GameSettingModel.instance.GetCurrentFullScreenMode();
        // The stored GameFullScreenMode is used directly as the option index, so its value must be
        // 0 or 1.
        dropDown.value = (int)current;
        dropDown.captionText.text = GetText((int)current);
    }
}


#endregion



#region 언어 설정

public class LanguageDropdown : MonoBehaviour
{
    public UnityEngine.UI.Dropdown dropDown;
    public Dictionary<string, string> language = new Dictionary<string, string>();

    void Start()
    {
        Init();
    }

    void Update()
    {
    }

    public void Init()
    {
        string current_language = GlobalGameManager.instance.GetCurrentLanguage();
        dropDown.options.Clear();

        language.Clear();

        foreach (string type in SupportedLanguage.GetSupprotedList())
        {
            // Entries equal to "vn" never become options.
            if (type == "vn")
            {
                continue;
            }
            // Display names are dictionary keys. If two codes share a name, Add throws and the
            // first code is kept.
            try
            {
                language.Add(SupportedLanguage.GetCurrentLanguageName(type), type);
            }
            catch (System.ArgumentException)
            {

            }
        }

        int i = 0;
        int value = 0;

        // Finds the position of the current language among the added options. If none matches, the
        // first option stays selected.
        foreach (var item in language)
        {
            if (item.Value == current_language)
            {
                value = i;
            }

            dropDown.options.Add(new UnityEngine.UI.Dropdown.OptionData(item.Key));
            i++;
        }

        dropDown.value = value;
        dropDown.captionText.text = dropDown.options[value].text;
        // The font is chosen from the caption text, so it is reloaded only after the caption is
        // set.
        dropDown.captionText.GetComponent<OptionUniqueFontScript>().Load();


        OptionUI.Instance.CheckCredit();
    }

    public void OnChanged(int i)
    {
        try
        {
            string displayText = dropDown.options[i].text;
            string language = this.language[displayText];

            // Reselecting the active language returns without applying it again.
            if (GlobalGameManager.instance.GetCurrentLanguage() == language)
            {
                return;
            }

            OptionUI.Instance.OnSetLanguage(language);
            dropDown.captionText.GetComponent<OptionUniqueFontScript>().Load();

        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }
    }

}
#endregion
