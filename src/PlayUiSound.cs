using System.Collections.Generic;
using UnityEngine;

public class PlayUiSound : MonoBehaviour
{
    public AudioSource uiSound;
    public List<AudioClip> clips;
    private int index;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// i must index into clips; there is no range check.
    /// </summary>
    public void PlayUi(int i)
    {
        uiSound.PlayOneShot(clips[i]);
    }

    public void PlayNormal()
    {
        uiSound.PlayOneShot(uiSound.clip);
    }

    public void Change()
    {
        // Wraps around the clip list, so with three clips the indices cycle 1, 2, 0. An empty list
        // makes the modulo throw.
        index= (index+1) % clips.Count;

        uiSound.PlayOneShot(clips[index]);
    }
}
