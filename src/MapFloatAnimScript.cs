/*
 * Bobs an object up and down around its starting local height, by up to 0.35 units on a sine of
 * elapsed time.
 */
using UnityEngine;

public class MapFloatAnimScript : MonoBehaviour
{
	private float elapsedTime = 0.0f;
	private float startY;

	// Use this for initialization
	void Start()
	{
		startY = transform.localPosition.y;
	}

	// Update is called once per frame
	void Update()
	{
		elapsedTime += Time.deltaTime;
		var position = transform.localPosition;
		position.y = startY + Mathf.Sin(elapsedTime * 0.7f) * 0.35f;
		transform.localPosition = position;
	}
}
