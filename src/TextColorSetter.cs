/*
 * Applies textColor to the attached Text component's material at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextColorSetter : MonoBehaviour
{
	public Color textColor = Color.white;

	// Use this for initialization
	void Start ()
	{
		Text text = gameObject.GetComponent<Text> ();
		text.material = new Material (text.material);
		text.material.color = textColor;
	}
}
