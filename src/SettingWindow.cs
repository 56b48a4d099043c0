/*
 * Shows or hides a settings panel and pauses the game while it is open. Opening sets
 * Time.timeScale to 0, closing sets it back to 1, and Start closes the panel so play begins
 * unpaused.
 */
using UnityEngine;

public class SettingWindow : MonoBehaviour {
    public const float StopSpeedMult= 0.0f;
    public const float NormalSpeedMult = 1.0f;

    public GameObject ActiveControl;

    private bool _isEnabled;

    public bool IsEnabled
    {
        get
        {
            return _isEnabled;
        }
        // The setter is private, so outside code goes through SetActive, OpenWindow or
        // CloseWindow.
        private set
        {
            OnSetActive(value);
        }
    }

    private void OnSetActive(bool state)
    {
        _isEnabled = state;
        ActiveControl.SetActive(state);

        if (state)
            Time.timeScale = SettingWindow.StopSpeedMult;
        else
            Time.timeScale = SettingWindow.NormalSpeedMult; 
    }

	void Start () {
        OnSetActive(false);
	}
	
    public void SetActive(bool state)
    {
        IsEnabled = state;
    }

    public void CloseWindow()
    {
        SetActive(false);
    }

    public void OpenWindow()
    {
        SetActive(true);
    }
}
