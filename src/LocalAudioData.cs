using System;
using UnityEngine;

/// <summary>
/// One named clip of a scene's LocalAudioManager.
/// </summary>
[Serializable]
public class LocalAudioData
{
    public string sourceName = string.Empty;
    public AudioClip clip;
}
