using UnityEngine;

/// <summary>
/// The story scene's controller: plays the current day's opening story ("1" on the first day,
/// the id the story archive plays it under) on the StoryUI beside it; at its end the department
/// expansion shows where a department can open, else the day's management scene loads.
/// </summary>
public class DayStoryPlayer : MonoBehaviour {
	void Start() {
		var storyUI = GetComponent<StoryUI>();
		storyUI.Init();
		storyUI.SetEndCallback(() => {
			// The expansion where a department can open (its confirm loads the day), else the day.
			var expand = ExpandUI.instance;
			if (expand != null) {
				expand.Init(expand.OnCalled);
				if (expand.panels.Exists(p => p.script.IsOpenable)) return;
				expand.gameObject.SetActive(false);
			}
			GlobalGameManager.instance.loadingScene = "StoryEndScene";
			GlobalGameManager.instance.loadingScreen.LoadScene("Main");
		});
		storyUI.LoadStory((PlayerModel.instance.GetDay() + 1).ToString());
	}
}
