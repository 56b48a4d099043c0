using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the interface's effect sounds (clicks, alarms...) on one AudioSource. The clip of a type
/// is the entry of clips at that type's index, else Resources/Sounds/Effect/&lt;TYPE&gt;. It wakes
/// with the boot scene and lives across scene loads.
/// </summary>
public class EffectSound : MonoBehaviour, IEffectSoundPlayer
{
    private static EffectSound _instance;

    public List<AudioClip> clips = new List<AudioClip>();

    public AudioSource source;

    public static EffectSound instance
    {
        get { return _instance; }
    }

    private void Awake()
    {
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public static void PlaySound(EffectSoundType type)
    {
        instance.PlayEffectSound(type);
    }

    public void PlayEffectSound(EffectSoundType type)
    {
        PlayEffectSound(type, 1f);
    }

    public void PlayEffectSound(EffectSoundType type, float volume)
    {
        int index = (int)type;
        AudioClip clip = index < clips.Count ? clips[index] : null;
        if (clip == null)
        {
            clip = Resources.Load<AudioClip>("Sounds/Effect/" + type);
        }
        if (clip != null)
        {
            source.PlayOneShot(clip, volume);
        }
    }
}
