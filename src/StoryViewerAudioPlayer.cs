/*
 * Button helper that plays the first clip in the story viewer's audio list on hover or click, and
 * does nothing while the button is not interactable.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Button))]
public class StoryViewerAudioPlayer : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Looked up again on every access; RequireComponent keeps a Button on the object.
	/// </summary>
	Button button { get { return gameObject.GetComponent<Button>(); } }

	public void OnPointerEnter() {
		if (!button.interactable) return;
		StoryViewer.Controller.AudioCilp.OnPlayInList( 0 );
	}
	
	public void OnPointerClick() {
		if (!button.interactable) return;
		StoryViewer.Controller.AudioCilp.OnPlayInList( 0 );
	}
}
