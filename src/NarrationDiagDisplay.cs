/*
 * Fades narration text in and out by driving the Text alpha from _t, which runs from 0 to 1 at one
 * unit per second. ShowText on visible text first fades it out, then swaps in the queued string
 * and fades it back in. nowProccessing is true while a fade is still running.
 */
using UnityEngine;
using UnityEngine.UI;

public class NarrationDiagDisplay : MonoBehaviour
{
    private Text _textUI;
    private bool _existsNextStr;
    private float _t;
    private bool _fadeIn;

    private string _nextStr = string.Empty;

    public bool nowProccessing
    {
        get
        {
            return (_t > 0f && !_fadeIn) || (_t < 1 && _fadeIn);
        }
    }

    private void Awake()
    {
        _textUI = GetComponent<Text>();
    }

    public void ShowText(string str)
    {
        if (_t > 0f)
        {
            _existsNextStr = true;
            _nextStr = str;
            _fadeIn = false;
        }
        else
        {
            _existsNextStr = false;
            _textUI.text = str;
            _fadeIn = true;
        }
    }

    private void Update()
    {
        UpdateFade();
    }

    private void UpdateFade()
    {
        if (_fadeIn && _t < 1)
        {
            _t += Time.deltaTime;
        }
        else if (!_fadeIn && _t > 0)
        {
            _t -= Time.deltaTime;
            if (_existsNextStr && _t <= 0)
            {
                _existsNextStr = false;
                _textUI.text = _nextStr;
                _fadeIn = true;
            }
        }

        _t = Mathf.Clamp01(_t);
        // The colour is reset to white every frame, with only the alpha following the fade.
        _textUI.color = new Color(1, 1, 1, _t);
    }
}
