/*
 * Serializable sound entry that pairs an effect type with a Resources path. The static and
 * instance helpers either load the clip from that path or play it once at a position through
 * SoundEffectPlayer.
 */
using UnityEngine;
using System;

[System.Serializable]
public class SoundInfo
{
    public DamageInfo_EffectType soundType;
    public string soundSrc = string.Empty;

    public static AudioClip LoadClip(SoundInfo sound)
    {
        AudioClip resource = Resources.Load<AudioClip>(sound.soundSrc);
        return resource;
    }

    public static SoundEffectPlayer PlaySound(SoundInfo sound, Vector2 pos)
    {
        return SoundEffectPlayer.PlayOnce(sound.soundSrc, pos);
    }

    public SoundEffectPlayer PlaySound(Vector2 pos)
    {
       return SoundEffectPlayer.PlayOnce(soundSrc, pos);
    }
}
