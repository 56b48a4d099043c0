/*
 * Plays looping story background music through one AudioSource, loaded from Resources under
 * Sounds/BGM/ and reached through a static instance that Awake sets. The source's volume is a user
 * BGM volume multiplied by a fade value, so either one can change without losing the other.
 * FixedUpdate raises the fade value from 0 to 1.
 */
using UnityEngine;

public class StoryBgm : MonoBehaviour {

    static StoryBgm _instance;


    public static StoryBgm instance
    {
        get
        {
            return _instance;
        }
    }


    public const string bgmPath = "Sounds/BGM/";

    AudioSource audioSource;

    private float bgmVolume = 1.0f;

    float currentVolume = 1.0f;

    Timer fadeInTimer = new Timer();
	
	private void Awake()
    {
        _instance = this;
        audioSource = GetComponent<AudioSource>();
    }

    void Start () {
        // The saved volume is only stored here; it reaches the AudioSource at the next SetVolume
        // call.
        this.bgmVolume = Mathf.Clamp(GlobalGameManager.instance.sceneDataSaver.currentBgmVolume, 0f, 1f);   
    }

    private void OnDestroy()
    {
        UnloadCurrentAudioClip();
    }

    public void UnloadCurrentAudioClip()
    {
        var bgm = audioSource.clip;

        if(bgm != null)
        {
            audioSource.Stop();
            audioSource.clip = null;
            // The clip is stopped and detached first so it is no longer in use when its asset is
            // unloaded.
            Resources.UnloadAsset(bgm);
        }
    }

    public void SetStoryBgm(string bgm)
    {
        UnloadCurrentAudioClip();

        var clip = Resources.Load<AudioClip>(bgmPath + bgm);

        PlayClip(clip,0f);
    }

    public void PlayClip(AudioClip clip, float startTime = 0)
    {
        audioSource.clip = clip;
        audioSource.time = startTime;
        audioSource.Play();
        audioSource.loop = true;
    }

    public void SetVolume(float value = 1.0f)
    {
        // For example, a BGM volume of 0.5 and a fade value of 0.4 give 0.2. GetVolume returns
        // this product, not the fade value.
        audioSource.volume = this.bgmVolume * value;
        this.currentVolume = value;
    }

    public float GetVolume()
    {
        return audioSource.volume;
    }

    public void SetFadeIn(float time)
    {
        fadeInTimer.StartTimer(time);
        SetVolume(0.0f);
    }

    public void FixedUpdate()
    {
        if(fadeInTimer.started)
        {
            float val = Mathf.Clamp(Mathf.Lerp(0.0f,1.0f,fadeInTimer.Rate),0.0f,1.0f);
            SetVolume(val);

            if(fadeInTimer.RunTimer())
            {
                SetVolume(1.0f);
            }
        }
    }

    public void SetMasterVolume(float val)
    {
        AudioListener.volume = Mathf.Clamp(val, 0.0f, 1.0f);
    }

    public void SetBgmVolume(float val)
    {
        this.bgmVolume = val;
        SetVolume(this.currentVolume);
    }
}
