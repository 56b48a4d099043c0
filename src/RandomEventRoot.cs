using UnityEngine;

/// <summary>
/// The script of a random event's root object: the hidden item that holds the event's objects and
/// its sound. PlayBgm puts the event's music in place of the day's, ReturnBgm gives it back.
/// </summary>
public class RandomEventRoot : StandingItemScriptBase
{
    private const string bgmPrefix = "Sounds/";

    private AudioSource _audioSrc;

    /// <summary>
    /// The source of the event's own sounds, on the root object.
    /// </summary>
    public AudioSource AudioSrc
    {
        get
        {
            if (_audioSrc == null)
            {
                GameObject root = model.unit.rootGameObject != null ? model.unit.rootGameObject : model.unit.gameObject;
                _audioSrc = root.GetComponent<AudioSource>();
            }
            return _audioSrc;
        }
    }

    public override bool IsAttackable()
    {
        return false;
    }

    public void PlayBgm(string src)
    {
        if (BgmManager.instance != null)
        {
            BgmManager.instance.LoadUniqueBgm(bgmPrefix + src);
        }
    }

    public void ReturnBgm()
    {
        if (BgmManager.instance != null)
        {
            BgmManager.instance.ClearUniqueBgm();
        }
    }
}
