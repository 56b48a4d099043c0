/*
 * Lazily creates one shared settings object that reads and changes Unity screen resolution,
 * full-screen state and quality level. InitResolution checks the current window against a 16:9
 * shape and, if it fails, FixInvalidResolution picks the supported height nearest the current one
 * and resizes to 16:9 windowed.
 */
using UnityEngine;

public class GameSettingModel
{
    private static GameSettingModel _instance;
    public static GameSettingModel instance
    {
        get
        {
            // The instance is created on first access; there is no locking.
            if (_instance == null)
            {
                _instance = new GameSettingModel();
            }
            return _instance;
        }
    }

    public void InitResolution()
    {
        int w = Screen.width;
        int h = Screen.height;
        // Integer division makes the test coarse: 1920x1080 gives 120 and 120 and passes, while
        // 1280x1024 gives 80 and 113 and triggers the fix.
        if (w / 16 != h / 9)
        {
            FixInvalidResolution();
        }
    }

    public void FixInvalidResolution()
    {
        if (Screen.resolutions.Length > 0)
        {
            int biggest = -1;
            foreach (var res in Screen.resolutions)
            {
                // The first resolution seeds the choice; later ones replace it only when strictly
                // closer, so ties keep the earlier entry.
                if (biggest == -1 || Mathf.Abs(res.height - Screen.height) < Mathf.Abs(biggest - Screen.height))
                {
                    biggest = res.height;
                }
            }
            if (biggest != -1)
            {
                // Height 1080 gives width 1080*16/9 = 1920, always windowed.
                Screen.SetResolution(biggest * 16 / 9, biggest, false);
            }
        }
    }

    //获取当前贴图质量
    public int GetCurrentTextureQuality()
    {
        return QualitySettings.GetQualityLevel();
    }
    //设置贴图质量
    public void SetCurrentTextureQuality(int level)
    {
        QualitySettings.SetQualityLevel(level);
    }

    //获取分辨率列表
    public void GetResolutionList()
    {
        Resolution[] resolutionList = Screen.resolutions;
    }

    //获取当前全屏模式
    public GameFullScreenMode GetCurrentFullScreenMode()
    {
        return Screen.fullScreen ? GameFullScreenMode.FULLSCREEN_WINDOW : GameFullScreenMode.WINDOW;
    }

    //设置分辨率
    public void SetResolution(int width, int height, GameFullScreenMode mode)
    {
        // Any mode other than these two leaves the resolution unchanged.
        switch (mode)
        {
            case GameFullScreenMode.WINDOW:
                Screen.SetResolution(width, height, false);
                break;
            case GameFullScreenMode.FULLSCREEN_WINDOW:
                Screen.SetResolution(width, height, true);
                break;
        }
    }
}
