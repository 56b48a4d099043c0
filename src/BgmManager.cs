/*
 * Background music: fades the music volume out and back in over fadeTime seconds of real time,
 * calls fadeOutEvent once a fade-out ends, and can swap in a unique track that replaces the normal
 * music until it is cleared. The option window's sliders set the master and music volumes.
 */
using UnityEngine;

public class BgmManager : MonoBehaviour
{
    public delegate bool FadeEffectEvent();

    private static BgmManager _instance;

    public AudioSource source;
    public AudioClip normalBgm;
    public float fadeTime = 1f;

    /// <summary>
    /// Called once when the next fade-out finishes, then cleared.
    /// </summary>
    public FadeEffectEvent fadeOutEvent;

    /// <summary>
    /// While false, the music is not brought back after a unique track is cleared.
    /// </summary>
    public bool canRecover = true;

    public float currentMasterVolume = 1f;
    public float currentBgmVolume = 0.8f;

    private float _fadeTarget = 1f;
    private float _fadeLevel = 1f;
    private bool _fading;
    private AudioClip _uniqueBgm;

    public static BgmManager instance
    {
        get
        {
            return _instance;
        }
    }

    public AudioClip uniqueBgm
    {
        get { return _uniqueBgm; }
    }

    void Awake()
    {
        _instance = this;
        source.loop = true;
        if (GlobalGameManager.instance != null)
        {
            currentBgmVolume = GlobalGameManager.instance.sceneDataSaver.currentBgmVolume;
        }
        ApplyVolume();
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// Starts fading the music back in; false when it is already at full level.
    /// </summary>
    public bool FadeIn()
    {
        if (_fadeTarget == 1f && _fadeLevel >= 1f)
        {
            return false;
        }
        _fadeTarget = 1f;
        _fading = true;
        return true;
    }

    /// <summary>
    /// Starts fading the music out; false when it is already silent or fading out.
    /// </summary>
    public bool FadeOut()
    {
        if (_fadeTarget == 0f)
        {
            return false;
        }
        _fadeTarget = 0f;
        _fading = true;
        return true;
    }

    void Update()
    {
        if (!_fading)
        {
            return;
        }
        float step = fadeTime > 0f ? Time.unscaledDeltaTime / fadeTime : 1f;
        _fadeLevel = Mathf.MoveTowards(_fadeLevel, _fadeTarget, step);
        ApplyVolume();
        if (_fadeLevel == _fadeTarget)
        {
            _fading = false;
            if (_fadeTarget == 0f && fadeOutEvent != null)
            {
                FadeEffectEvent e = fadeOutEvent;
                fadeOutEvent = null;
                e();
            }
        }
    }

    void ApplyVolume()
    {
        source.volume = currentBgmVolume * _fadeLevel;
    }

    /// <summary>
    /// The master volume slider: every sound's volume, as the story's music sets it.
    /// </summary>
    public void SetMasterVolume(float val)
    {
        val = Mathf.Clamp(val, 0f, 1f);
        if (val != currentMasterVolume)
        {
            Debug.Log("[Sound] master volume " + val);
        }
        currentMasterVolume = val;
        AudioListener.volume = currentMasterVolume;
    }

    /// <summary>
    /// The music volume slider: kept for the scenes that follow (the story's music reads it too).
    /// </summary>
    public void SetBgmVolume(float val)
    {
        val = Mathf.Clamp(val, 0f, 1f);
        if (val != currentBgmVolume)
        {
            Debug.Log("[Sound] music volume " + val);
        }
        currentBgmVolume = val;
        if (GlobalGameManager.instance != null)
        {
            GlobalGameManager.instance.sceneDataSaver.currentBgmVolume = currentBgmVolume;
        }
        ApplyVolume();
    }

    public void LoadUniqueBgm(string src)
    {
        _uniqueBgm = Resources.Load<AudioClip>(src);
        source.clip = _uniqueBgm;
        source.Play();
    }

    public void ClearUniqueBgm()
    {
        _uniqueBgm = null;
        source.Stop();
        if (canRecover && normalBgm != null)
        {
            source.clip = normalBgm;
            source.Play();
        }
    }

    /// <summary>
    /// Keeps the normal music from coming back until canRecover is set again.
    /// </summary>
    public void BlockRecoverInf()
    {
        canRecover = false;
    }
}
