/*
 * The options: screen resolution, display mode, texture quality and language, chosen in the
 * option dropdowns (the texture and display ones are filled as the window opens). A new language
 * reloads the texts and every language-linked text follows (GlobalGameManager.ChangeLanguage).
 * The credits button shows once an ending has been seen.
 */
using UnityEngine;

public class OptionUI : MonoBehaviour
{
    private static OptionUI _instance;

    public static OptionUI Instance
    {
        get { return _instance; }
    }

    public GameObject ActiveControl;
    public GameObject creditButton;
    public TextureDropdown textureDropdown;
    public DisplayDropdown displayDropdown;

    private void Awake()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void OpenWindow()
    {
        ActiveControl.SetActive(true);
        textureDropdown.Init();
        displayDropdown.Init();
        CheckCredit();
    }

    public void OnSetResolution(Resolution resolution)
    {
        GameSettingModel.instance.SetResolution(resolution.width, resolution.height, GameSettingModel.instance.GetCurrentFullScreenMode());
    }

    public void OnSetDisplayMode(int mode)
    {
        GameSettingModel.instance.SetResolution(Screen.width, Screen.height, (GameFullScreenMode)mode);
    }

    public void OnSetTextureQuality(int level)
    {
        GameSettingModel.instance.SetCurrentTextureQuality(level);
    }

    public void OnSetLanguage(string language)
    {
        GlobalGameManager.instance.ChangeLanguage(language);
        CheckCredit();
    }

    /// <summary>
    /// Shows the credits button once any ending has been seen.
    /// </summary>
    public void CheckCredit()
    {
        GlobalEtcDataModel data = GlobalEtcDataModel.instance;
        creditButton.SetActive(data.ending1Done || data.ending2Done || data.ending3Done || data.trueEndingDone || data.hiddenEndingDone);
    }
}
