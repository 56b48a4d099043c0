/*
 * The escape menu: Escape opens it and pauses the day (under ESCAPE), Escape again or Continue
 * closes it and resumes. From it the player opens the options, restarts the day, returns to the
 * title or quits. A tutorial may show it for a step (it then neither pauses nor closes on Escape).
 */
using UnityEngine;

public class EscapeUI : MonoBehaviour
{
    private static EscapeUI _instance;

    /// <summary>
    /// The menu of the scene; null where the scene has none.
    /// </summary>
    public static EscapeUI instance
    {
        get { return _instance; }
    }

    public GameObject ActiveControl;

    private bool _isOpened;
    private bool _tutorial;

    public bool IsOpened
    {
        get { return _isOpened; }
    }

    private static EscapeUI GetWindow()
    {
        return _instance;
    }

    public static void OpenWindow()
    {
        GetWindow().Open(false);
    }

    public static void CloseWindow()
    {
        if (_instance != null && !_instance._tutorial)
        {
            _instance.Close();
        }
    }

    public static void OpenWindow_Tutorial()
    {
        GetWindow().Open(true);
    }

    public static void CloseWindow_Tutorial()
    {
        if (_instance != null && _instance._tutorial)
        {
            _instance.Close();
        }
    }

    private void Awake()
    {
        _instance = this;
        ActiveControl.SetActive(false);
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    private void Update()
    {
        // The story screen handles Escape itself (StoryOptionUI); in the day it is the menu's.
        if (GameManager.currentGameManager == null || !Input.GetKeyDown(KeyCode.Escape) || _tutorial)
        {
            return;
        }
        // An open command window takes the key first: one Escape closes it alone.
        CommandWindow.CommandWindow window = CommandWindow.CommandWindow.CurrentWindow;
        if (!_isOpened && window != null && window.IsEnabled)
        {
            window.CloseWindow();
        }
        else if (_isOpened)
        {
            Close();
        }
        else
        {
            Open(false);
        }
    }

    private void Open(bool tutorial)
    {
        if (_isOpened)
        {
            return;
        }
        _isOpened = true;
        _tutorial = tutorial;
        ActiveControl.SetActive(true);
        if (!tutorial && GameManager.currentGameManager != null)
        {
            GameManager.currentGameManager.Pause(PAUSECALL.ESCAPE);
        }
    }

    private void Close()
    {
        if (!_isOpened)
        {
            return;
        }
        _isOpened = false;
        ActiveControl.SetActive(false);
        if (!_tutorial && GameManager.currentGameManager != null)
        {
            GameManager.currentGameManager.Resume(PAUSECALL.ESCAPE);
        }
        _tutorial = false;
    }

    public void OnClickContinue()
    {
        CloseWindow();
    }

    public void OnClickOption()
    {
        OptionUI.Instance.OpenWindow();
    }

    public void OnClickRestart()
    {
        Close();
        GameManager.currentGameManager.RestartGame();
    }

    public void OnClickTitle()
    {
        Close();
        if (GameManager.currentGameManager != null)
        {
            GameManager.currentGameManager.ReturnToTitle();
        }
        else
        {
            GlobalGameManager.instance.StoryReturnTitle();
        }
    }

    public void OnClickQuit()
    {
        Application.Quit();
    }
}
