/*
 * Plays the ending movie with its audio, then releases the game and loads the Intro scene.
 * LoadUnlimit instead loads the unlimited data and then the Main scene. nowLoading lets only the
 * first of these requests start a scene load.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SpecialEnding : MonoBehaviour
{
	public RawImage endingImg;

	public AudioSource audio;

	private MovieTexture mt1;

	private bool nowLoading;

	private void Start()
	{
		mt1 = (endingImg.texture as MovieTexture);
		audio.Play();
		mt1.Play();
	}

	private void Update()
	{
		// This runs every frame after the movie ends, and the nowLoading guard absorbs the
		// repeats.
		if (!mt1.isPlaying)
		{
			ReturnToIntro();
		}
	}

	public void ReturnToIntro()
	{
		if (!nowLoading)
		{
			GlobalGameManager.instance.ReleaseGame();
			StartCoroutine(Reload());
			nowLoading = true;
		}
	}

	public void LoadUnlimit()
	{
		if (!nowLoading)
		{
			GlobalGameManager.instance.LoadUnlimitData();
			StartCoroutine(Continue());
			nowLoading = true;
		}
	}

	private IEnumerator Reload()
	{
		AsyncOperation async = SceneManager.LoadSceneAsync("Intro");
		while (!async.isDone)
		{
			yield return true;
		}
	}

	private IEnumerator Continue()
	{
		AsyncOperation async = SceneManager.LoadSceneAsync("Main");
		while (!async.isDone)
		{
			yield return true;
		}
	}
}
