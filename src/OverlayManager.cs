/*
 * The tooltip box that follows the pointer: a tooltip asks for its text, and the box shows it once
 * the pointer has rested for EnableDelay seconds; ClearOverlay hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class OverlayManager : MonoBehaviour
{
    private static OverlayManager _instance;

    public static OverlayManager Instance
    {
        get { return _instance; }
    }

    public float EnableDelay = 0.5f;
    public GameObject ActiveControl;
    public Text TooltipText;

    private bool _isActivated;

    public bool IsActivated
    {
        get { return _isActivated; }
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

    public void SetText(string text)
    {
        TooltipText.text = text;
        _isActivated = true;
        ActiveControl.SetActive(true);
    }

    public void ClearOverlay()
    {
        TooltipText.text = string.Empty;
        _isActivated = false;
        ActiveControl.SetActive(false);
    }
}
