/*
 * Keeps a per-scene list of audio clips and plays them through GlobalAudioManager, with which it
 * registers in Start. Clips are looked up either by list index or by sourceName.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalAudioManager : MonoBehaviour
{
    private static LocalAudioManager _instance;

    public List<LocalAudioData> audioData;

    public static LocalAudioManager instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// The newest instance wins: the existing one has its GameObject destroyed before this one
    /// becomes the static instance.
    /// </summary>
    private void Awake()
    {
        if (LocalAudioManager._instance != null)
        {
            if (_instance.gameObject != null)
            {
                Destroy(_instance.gameObject);
            }
            LocalAudioManager._instance = null;
        }
        LocalAudioManager._instance = this;
    }

    void Start()
    {
        GlobalAudioManager.instance.RegisterLocalManager(this);
    }

    /// <summary>
    /// An out-of-range index logs an error and returns null, which PlayClip treats as nothing to
    /// play.
    /// </summary>
    public LocalAudioData GetAudioClip(int index)
    {
        if (index < 0 || index >= audioData.Count)
        {
            Debug.LogError("index out of ragne check index, List count is :: " + audioData.Count + " targetIndex :: " + index);
            return null;
        }
        return audioData[index];
    }

    /// <summary>
    /// Returns the first entry whose sourceName matches, or null when none does.
    /// </summary>
    public LocalAudioData GetAudioClip(string name)
    {
        LocalAudioData target = null;
        foreach(var i in audioData)
        {
            if(i.sourceName == name)
            {
                target = i;
                break;
            }
        }
        return target;
    }

    public void PlayClip(int index)
    {
        var d = GetAudioClip(index);
        if (d != null)
        {
            GlobalAudioManager.instance.PlayLocalClip(d.clip);
        }
    }

    public void PlayClip(string name)
    {
        var d = GetAudioClip(name);
        if(d != null)
        {
            GlobalAudioManager.instance.PlayLocalClip(d.clip);
        }
    }
}
