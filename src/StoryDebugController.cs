/*
 * Debug menu that lists every story scene as a button. Clicking one hides the menu and plays that
 * story in StoryUI; StoryUI's end callback clears it and shows the menu again, and Escape ends the
 * running story.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryDebugController : MonoBehaviour {

    public StoryUI storyUI;

    public Transform layout;
    public GameObject prefab;

    private void Start()
    {
        var stories = StoryStaticDataModel.instance.GetSceneList();

        for (int i = 0; i < stories.Length; i++)
        {
            // Declared inside the loop so each listener captures its own story id.
            var story = stories[i];
            var obj = GameObject.Instantiate(prefab, layout);
            obj.name = story.id;

            obj.GetComponent<Button>().onClick.AddListener(() => OnClick(story.id));

            var txt = obj.GetComponentInChildren<Text>();

            txt.text = story.id;

            obj.SetActive(true);
        }

        storyUI.Init();
        storyUI.SetEndCallback(OnEndStory);
    }

    public void OnClick(string id)
    {
        // Hides the panel two levels above the button layout, the same panel OnEndStory shows
        // again.
        layout.parent.parent.gameObject.SetActive(false);
        storyUI.LoadStory(new string[] { id });
    }

    public void OnEndStory()
    {
        storyUI.Clear();
        layout.parent.parent.gameObject.SetActive(true);
    }

    public void ReturnToTitle()
    {
        GlobalGameManager.instance.loadingScene = "DefaultEndScene";
        GlobalGameManager.instance.loadingScreen.LoadTitleScene();
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            storyUI.End();
        }
    }
}
