using UnityEngine;

/// <summary>
/// The story scene's controller: plays the current day's opening story ("1" on the first day,
/// the id the story archive plays it under) on the StoryUI beside it, and at its end loads the
/// day's management scene.
/// </summary>
public class DayStoryPlayer : MonoBehaviour {
	void Start() {
		var storyUI = GetComponent<StoryUI>();
		storyUI.Init();
		storyUI.SetEndCallback(() => {
			GlobalGameManager.instance.loadingScene = "StoryEndScene";
			GlobalGameManager.instance.loadingScreen.LoadScene("Main");
		});
		storyUI.LoadStory((PlayerModel.instance.GetDay() + 1).ToString());
	}
}
