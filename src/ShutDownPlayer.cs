/*
 * Plays the movie texture on shutDown and quits the application once it stops playing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShutDownPlayer : MonoBehaviour
{
	public RawImage shutDown;

	private MovieTexture mt;

	private void Start()
	{
		mt = (shutDown.texture as MovieTexture);
		mt.Play();
	}

	private void Update()
	{
		if (!mt.isPlaying)
		{
			Application.Quit();
		}
	}
}
