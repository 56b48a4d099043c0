/*
 * Plays the interface sounds that every scene shares (by AudioType) and the clips of the current
 * scene's LocalAudioManager, through one AudioSource that lives across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlobalAudioManager : MonoBehaviour
{
    private static GlobalAudioManager _instance;

    /// <summary>
    /// Interface clips indexed by AudioType; a missing entry is loaded from Sounds/UI/.
    /// </summary>
    public List<AudioClip> globalClips;
    public AudioSource source;

    private LocalAudioManager _localManager;

    public static GlobalAudioManager instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void RegisterLocalManager(LocalAudioManager manager)
    {
        _localManager = manager;
    }

    public AudioClip GetGlobalClip(AudioType type)
    {
        int index = (int)type;
        if (globalClips != null && index < globalClips.Count && globalClips[index] != null)
        {
            return globalClips[index];
        }
        return Resources.Load<AudioClip>("Sounds/UI/" + type);
    }

    public void PlayGlobalClip(AudioType type)
    {
        PlayLocalClip(GetGlobalClip(type));
    }

    public void PlayLocalClip(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }
        source.PlayOneShot(clip);
    }

    /// <summary>
    /// A new scene drops the previous scene's manager; the new one registers itself in its Start.
    /// </summary>
    public void OnSceneLoad()
    {
        source.volume = GlobalGameManager.instance != null ? GlobalGameManager.instance.sceneDataSaver.currentVolume : 1f;
    }
}
