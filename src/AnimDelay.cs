/*
 * Pressing W once sets the Play flag on each listed Animator in order, one second apart, so three
 * animators start at 0, 1 and 2 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AnimDelay : MonoBehaviour {

    public Animator[] animList;
    /// <summary>
    /// Latches on the first W press so later presses never start a second sequence.
    /// </summary>
    public bool started = false;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.W) && !started)
        {
            started = true;
            StartCoroutine(playDelay());
        }
    }

    IEnumerator playDelay()
    {
        for(int i = 0; i < animList.Length; i++)
        {
            animList[i].SetBool("Play", true);
            yield return new WaitForSeconds(1f);
        }
    }
}
