/*
 * One sound effect in the world: an object with an AudioSource playing a clip loaded from
 * Resources/Sounds/<src>. PlayOnce plays at a position and removes itself when the clip ends;
 * Play follows a transform and loops until it is stopped.
 */
using UnityEngine;

public class SoundEffectPlayer : MonoBehaviour
{
    public AudioSource src;
    public string sourceName = string.Empty;
    private bool _once;

    public static SoundEffectPlayer PlayOnce(string src, Vector3 position)
    {
        return PlayOnce(src, position, 1f);
    }

    public static SoundEffectPlayer PlayOnce(string src, Vector3 position, float volume)
    {
        SoundEffectPlayer player = Create(src, volume);
        if (player == null)
        {
            return null;
        }
        player.transform.position = position;
        player._once = true;
        player.src.loop = false;
        player.src.Play();
        return player;
    }

    /// <summary>
    /// Plays at a position with the given fall-off of the volume over distance.
    /// </summary>
    public static SoundEffectPlayer PlayOnce(string src, Vector3 position, AudioRolloffMode rolloffMode)
    {
        SoundEffectPlayer player = PlayOnce(src, position, 1f);
        if (player != null)
        {
            player.src.rolloffMode = rolloffMode;
        }
        return player;
    }

    public static SoundEffectPlayer Play(string src, Transform parent)
    {
        return Play(src, parent, 1f);
    }

    public static SoundEffectPlayer Play(string src, Transform parent, float volume)
    {
        SoundEffectPlayer player = Create(src, volume);
        if (player == null)
        {
            return null;
        }
        player.transform.SetParent(parent, false);
        player.src.loop = true;
        player.src.Play();
        return player;
    }

    /// <summary>
    /// Plays the clips one after another at a position.
    /// </summary>
    public static SoundEffectPlayer PlaySequence(Vector3 position, params string[] srcs)
    {
        if (srcs.Length == 0)
        {
            return null;
        }
        SoundEffectPlayer player = PlayOnce(srcs[0], position);
        if (player != null)
        {
            player.StartCoroutine(player.PlayRest(srcs));
        }
        return player;
    }

    System.Collections.IEnumerator PlayRest(string[] srcs)
    {
        for (int i = 1; i < srcs.Length; i++)
        {
            while (src.isPlaying)
            {
                yield return null;
            }
            AudioClip next = Resources.Load<AudioClip>("Sounds/" + srcs[i]);
            if (next != null)
            {
                sourceName = srcs[i];
                src.clip = next;
                src.Play();
            }
        }
    }

    static SoundEffectPlayer Create(string src, float volume)
    {
        AudioClip clip = Resources.Load<AudioClip>("Sounds/" + src);
        if (clip == null)
        {
            Debug.LogError("Sound not found: " + src);
            return null;
        }
        GameObject obj = new GameObject("SoundEffect " + src);
        SoundEffectPlayer player = obj.AddComponent<SoundEffectPlayer>();
        player.src = obj.AddComponent<AudioSource>();
        player.src.clip = clip;
        player.src.volume = volume;
        player.sourceName = src;
        return player;
    }

    void Update()
    {
        if (_once && !src.isPlaying)
        {
            Destroy(gameObject);
        }
    }

    public void Stop()
    {
        if (src != null)
        {
            src.Stop();
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Pauses the sound where it is; ReStart goes on from there.
    /// </summary>
    public void Halt()
    {
        if (src != null)
        {
            src.Pause();
        }
    }

    public void ReStart()
    {
        if (src != null)
        {
            src.UnPause();
        }
    }

    /// <summary>
    /// Makes the sound follow the camera, heard the same wherever the camera looks.
    /// </summary>
    public void AttachToCamera()
    {
        if (Camera.main != null)
        {
            transform.SetParent(Camera.main.transform, false);
            transform.localPosition = Vector3.zero;
        }
    }
}
