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
        if (loadingScreen != null)
        {
            loadingScreen.gameObject.SetActive(false);
        }
        SefiraCharacterManager.instance.Init();
        LoadGlobalData();
    }

    void Update()
    {
        playTime += Time.unscaledDeltaTime;
        // A scene without a map (the title, a story, the credits) has no LoadingMap to take the
        // loading screen down once its load has ended.
        if (loadingScreen != null && loadingScreen.gameObject.activeSelf && !loadingScreen.isLoading && FindObjectOfType<LoadingMap>() == null)
        {
            loadingScreen.gameObject.SetActive(false);
        }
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

    private const string saveFileName = "saveData.dat";
    private const string checkPointFileName = "saveCheckPoint.dat";
    private const string unlimitFileName = "saveUnlimitData.dat";
    private const string globalFileName = "saveGlobal.dat";

    /// <summary>
    /// Checkpoints are saved at the start of every fifth day (days 0, 5, 10, ...).
    /// </summary>
    private const int checkPointInterval = 5;

    /// <summary>
    /// A checkpoint is named by 10000 plus its zero-based day.
    /// </summary>
    private const int checkPointIdBase = 10000;

    public static bool IsCheckPointDay(int day)
    {
        return day % checkPointInterval == 0;
    }

    private static string GetSavePath(string fileName)
    {
        return System.IO.Path.Combine(Application.persistentDataPath, fileName);
    }

    private static bool ExistsSave(string fileName)
    {
        return System.IO.File.Exists(GetSavePath(fileName));
    }

    /// <summary>
    /// The game as it stands: the day, the opened departments, the LOB, research, missions, the
    /// agents and the creatures.
    /// </summary>
    private Dictionary<string, object> GetSaveData()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("playTime", playTime);
        dic.Add("player", PlayerModel.instance.GetSaveData());
        dic.Add("money", MoneyModel.instance.GetSaveData());
        dic.Add("research", ResearchDataModel.instance.GetSaveData());
        dic.Add("missions", MissionManager.instance.GetSaveData());
        dic.Add("bossClear", SefiraBossManager.Instance.ClearState);   // the suppressions cleared, Kether's stages at its save regions
        dic.Add("agents", AgentManager.instance.GetSaveData());
        dic.Add("creatures", CreatureManager.instance.GetSaveData());
        return dic;
    }

    private void LoadSaveData(Dictionary<string, object> dic)
    {
        Dictionary<string, object> part = null;
        GameUtil.TryGetValue<float>(dic, "playTime", ref playTime);
        if (GameUtil.TryGetValue(dic, "player", ref part)) PlayerModel.instance.LoadData(part);
        if (GameUtil.TryGetValue(dic, "money", ref part)) MoneyModel.instance.LoadData(part);
        if (GameUtil.TryGetValue(dic, "research", ref part)) ResearchDataModel.instance.LoadData(part);
        if (GameUtil.TryGetValue(dic, "missions", ref part)) MissionManager.instance.LoadData(part);
        GameUtil.TryGetValue(dic, "bossClear", ref SefiraBossManager.Instance.ClearState);
        if (GameUtil.TryGetValue(dic, "agents", ref part)) AgentManager.instance.LoadData(part);
        if (GameUtil.TryGetValue(dic, "creatures", ref part)) CreatureManager.instance.LoadData(part);
    }

    /// <summary>
    /// Saves the day as it starts: to the unlimited-mode save in that mode, else to the story save
    /// and, on a checkpoint day, to the checkpoint too. The tutorial, and a day entered with no game
    /// chosen (no new game or continue), save nothing.
    /// </summary>
    public void SaveData()
    {
        if (gameMode == GameMode.TUTORIAL || gameMode == GameMode.NONE)
        {
            return;
        }
        Dictionary<string, object> dic = GetSaveData();
        if (gameMode == GameMode.UNLIMIT_MODE)
        {
            SaveUtil.WriteSerializableFile(GetSavePath(unlimitFileName), dic);
            return;
        }
        SaveUtil.WriteSerializableFile(GetSavePath(saveFileName), dic);
        if (IsCheckPointDay(PlayerModel.instance.GetDay()))
        {
            SaveUtil.WriteSerializableFile(GetSavePath(checkPointFileName), dic);
        }
    }

    /// <summary>
    /// Loads the story save (the unlimited-mode save in that mode); false when there is none or
    /// when it and its backup are unreadable.
    /// </summary>
    public bool LoadData()
    {
        string fileName = gameMode == GameMode.UNLIMIT_MODE ? unlimitFileName : saveFileName;
        if (!ExistsSave(fileName))
        {
            return false;
        }
        try
        {
            LoadSaveData(SaveUtil.ReadSerializableFile(GetSavePath(fileName)));
        }
        catch (FileReadException e)
        {
            Debug.LogError("[Save] save data unreadable: " + e.fileName);
            return false;
        }
        return true;
    }

    /// <summary>
    /// The zero-based day of the story save, read without loading it; 0 when there is none.
    /// </summary>
    public int PreLoadData()
    {
        return ReadSavedDay(saveFileName);
    }

    /// <summary>
    /// The last checkpoint, named as 10000 plus its zero-based day; 10000 when there is none.
    /// </summary>
    public int LoadCheckPointDay()
    {
        return checkPointIdBase + ReadSavedDay(checkPointFileName);
    }

    private int ReadSavedDay(string fileName)
    {
        int day = 0;
        if (!ExistsSave(fileName))
        {
            return day;
        }
        Dictionary<string, object> dic = SaveUtil.ReadSerializableFile(GetSavePath(fileName));
        Dictionary<string, object> player = null;
        if (GameUtil.TryGetValue(dic, "player", ref player))
        {
            GameUtil.TryGetValue<int>(player, "day", ref day);
        }
        return day;
    }

    /// <summary>
    /// The unlimited mode after the ending: its own save when there is one, else the game goes on
    /// from where it stands.
    /// </summary>
    public void LoadUnlimitData()
    {
        gameMode = GameMode.UNLIMIT_MODE;
        LoadData();
    }

    /// <summary>
    /// The progress kept across games: tutorial, clears, unlocked days, endings.
    /// </summary>
    public void SaveGlobalData()
    {
        SaveUtil.WriteSerializableFile(GetSavePath(globalFileName), GlobalEtcDataModel.instance.GetGlobalSaveData());
    }

    /// <summary>
    /// Reads the progress kept across games; an unreadable file leaves it as it was.
    /// </summary>
    public void LoadGlobalData()
    {
        if (!ExistsSave(globalFileName))
        {
            return;
        }
        try
        {
            GlobalEtcDataModel.instance.LoadGlobalData(SaveUtil.ReadSerializableFile(GetSavePath(globalFileName)));
        }
        catch (FileReadException e)
        {
            Debug.LogError("[Save] global data unreadable: " + e.fileName);
        }
    }

    /// <summary>
    /// Lets the current game go: every model is back to a new game and no mode is chosen.
    /// </summary>
    public void ReleaseGame()
    {
        gameMode = GameMode.NONE;
        isPlayingTutorial = false;
        ResetGameData();
    }

    private void ResetGameData()
    {
        PlayerModel.instance.ResetData();
        MoneyModel.instance.Init();
        ResearchDataModel.instance.Init();
        MissionManager.instance.ResetData();
        SefiraBossManager.Instance.ClearState = new bool[15];
        SefiraCharacterManager.instance.Init();
        AgentManager.instance.Clear();
        CreatureManager.instance.Clear();
        InventoryModel.Instance.Clear();
    }

    /// <summary>
    /// Back to the title from a story scene, where no GameManager runs.
    /// </summary>
    public void StoryReturnTitle()
    {
        ReleaseGame();
        loadingScene = "TitleEndScene";
        loadingScreen.LoadTitleScene();
    }

    /// <summary>
    /// Starts a tutorial scene from a new game.
    /// </summary>
    public void InitTutorial(int step)
    {
        gameMode = GameMode.TUTORIAL;
        tutorialStep = step;
        ResetGameData();
    }
}
