/*
 * The game-wide manager that lives across scene loads: the current language and its fonts, the
 * game mode and tutorial step, the loading screen, the scene-wide settings and the play time.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalGameManager : MonoBehaviour
{
    private static GlobalGameManager _instance;

    public LoadingScreen loadingScreen;
    public SceneDataSave sceneDataSaver;

    /// <summary>
    /// Names the panel LoadingScreen shows for the next load (DayEndScene, StoryEndScene, ...).
    /// </summary>
    public string loadingScene = string.Empty;

    public GameMode gameMode = GameMode.NONE;
    public int tutorialStep = 0;
    public bool isPlayingTutorial = false;
    public bool isLoaded = false;
    public float playTime = 0f;

    public string language = "en";

    private static Dictionary<string, LanguageFontData> languageFonts = new Dictionary<string, LanguageFontData>();

    public static GlobalGameManager instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// The font set of the current language.
    /// </summary>
    public static LanguageFontData currentLanguageFont
    {
        get
        {
            return _instance.GetLanguageFont(_instance.GetCurrentLanguage());
        }
    }

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
        if (sceneDataSaver == null)
        {
            sceneDataSaver = gameObject.AddComponent<SceneDataSave>();
        }
        if (loadingScreen != null)
        {
            loadingScreen.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        playTime += Time.unscaledDeltaTime;
    }

    /// <summary>
    /// Starts a story-mode game.
    /// </summary>
    public void InitStoryMode()
    {
        gameMode = GameMode.STORY_MODE;
    }

    public string GetCurrentLanguage()
    {
        return language;
    }

    /// <summary>
    /// Switches the language: the texts are read again and every language-linked object is told.
    /// </summary>
    public void ChangeLanguage(string lang)
    {
        language = lang;
        new LocalizeTextDataLoader(lang).LoadLocalizeTextData();
        Notice.instance.Send(NoticeName.LanaguageChange);
    }

    public void ChangeFont(string lang, FontType type, string fontName)
    {
        GetLanguageFont(lang).SetFont(type, fontName);
    }

    public LanguageFontData GetLanguageFont(string lang)
    {
        LanguageFontData data;
        if (!languageFonts.TryGetValue(lang, out data))
        {
            data = new LanguageFontData(lang);
            languageFonts.Add(lang, data);
        }
        return data;
    }
}
