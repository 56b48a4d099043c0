/*
 * Lists every unlocked day, seed and sefira story as a text button, for trying episodes one at a
 * time. Start gathers ids from StoryMemoryManager in that order and spawns one active button per
 * id, named and labelled with it. It then prepares storyUI and registers OnEndStory. A click hides
 * the list's container and loads the story. When storyUI ends the story, OnEndStory clears it and
 * shows the list again, and Escape asks storyUI to end the current story.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class StoryViewerTest : MonoBehaviour {
	public GameObject prefab;
	public StoryUI storyUI;
	public Transform layout;

	// Use this for initialization
	void Start () {
		List<string> list = new List<string>();

		list.AddRange(StoryMemoryManager.instance.GetUnlockedDayStoryList());
		list.AddRange(StoryMemoryManager.instance.GetUnlockedSeedStoryList());

		list.AddRange(StoryMemoryManager.instance.GetUnlockedSefiraStoryList(SefiraEnum.MALKUT));
		list.AddRange(StoryMemoryManager.instance.GetUnlockedSefiraStoryList(SefiraEnum.YESOD));
		list.AddRange(StoryMemoryManager.instance.GetUnlockedSefiraStoryList(SefiraEnum.HOD));
		list.AddRange(StoryMemoryManager.instance.GetUnlockedSefiraStoryList(SefiraEnum.NETZACH));
		list.AddRange(StoryMemoryManager.instance.GetUnlockedSefiraStoryList(SefiraEnum.TIPERERTH1));
		list.AddRange(StoryMemoryManager.instance.GetUnlockedSefiraStoryList(SefiraEnum.GEBURAH));
		list.AddRange(StoryMemoryManager.instance.GetUnlockedSefiraStoryList(SefiraEnum.CHESED));
		list.AddRange(StoryMemoryManager.instance.GetUnlockedSefiraStoryList(SefiraEnum.CHOKHMAH));
		list.AddRange(StoryMemoryManager.instance.GetUnlockedSefiraStoryList(SefiraEnum.BINAH));

		foreach(var s in list)
		{
			// The prefab can stay inactive as a template, since each copy is switched on after
			// setup.
			var target = GameObject.Instantiate(prefab, layout);
			target.name = s;
			target.GetComponent<Button>().onClick.AddListener( ()=>{ OnClick(s); } );
			Text t = target.GetComponentInChildren<Text>();
			t.text = s;
			target.SetActive(true);
		}
		
		storyUI.Init();
		storyUI.SetEndCallback(OnEndStory);
	}

	public void OnClick(string id)
	{
		// Hides the whole list container, two levels above layout.
		layout.parent.parent.gameObject.SetActive(false);
		storyUI.LoadStory(new string[] { id });
	}

	public void OnEndStory()
	{
		storyUI.Clear();
		layout.parent.parent.gameObject.SetActive(true);
	}

	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			storyUI.End();
		}
	}
}
