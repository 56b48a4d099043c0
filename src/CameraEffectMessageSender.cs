/*
 * Drives the fade strength of a TV-style camera filter. The enable setter toggles the filter and a
 * flag, and the value setter clamps and stores the fade. While the flag is set, each physics step
 * re-applies the stored fade.
 */
using UnityEngine;

public class CameraEffectMessageSender : MonoBehaviour {

    //Camera FilterPack_TV_80
    [Header("CamearFilterPack_TV_80")]
    public CameraFilterPack_TV_80 _TV_80;
    [SerializeField]
    float _TV_FadeValue_private;
    /// <summary>
    /// 0.0 (off) - 1.0 (on)
    /// </summary>
    public float _TV_FadeValue_public
    {
        get
        {
            return _TV_FadeValue_private;
        }
        set
        {
            Set_80_FilterValue(value);
        }
    }
    bool _TV_isEanbeld;

    /// <summary>
    /// Zero disables the filter; any other number enables it.
    /// </summary>
    public void Set_80_FilterEnable(int isEnable)
    {
        if (isEnable == 0)
        {
            _TV_80.enabled = false;
            _TV_isEanbeld = false;
        }
        else
        {
            _TV_80.enabled = true;
            _TV_isEanbeld = true;
        }
    }

    public void Set_80_FilterValue(float value)
    {
        // Clamps to 0..1, so 1.4 is stored as 1.0 and -0.2 as 0.0.
        if (value < 0.0f)
        {
            value = 0.0f;
        }

        if (value > 1.0f)
        {
            value = 1.0f;
        }

        _TV_80.Fade = value;
        _TV_FadeValue_private = value;
    }

    void FixedUpdate()
    {
        if (_TV_isEanbeld)
        {
            _TV_80.Fade = _TV_FadeValue_public;
        }
    }
}
