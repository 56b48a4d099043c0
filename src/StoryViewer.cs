/*
 * Builds the archive screen from unlocked story data and plays the episode the player picks. Start
 * runs StoryInit through Init to fill the day, seed and ending id lists and the id-to-day map.
 * Init then creates the 50 day buttons, wires the seed and ending buttons and the sefira panels,
 * and Start opens the day tab. Every clickable button ends in OnClickStory, which hides the menu,
 * silences bgm, loads the id into storyUI and shows its day number. storyUI later calls
 * OnEndStory, registered in Init, to restore the menu and music; Controller is set in Awake so
 * panels and day buttons can reach this instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoryViewer : MonoBehaviour {
	public static StoryViewer Controller { get; private set; }

	public StoryUI storyUI;

    public GameObject ActiveControl;
    public AudioClipPlayer AudioCilp;
    public GameObject bgm;

	[Header("Window")]
	public RectTransform _sefiraArea;
	public RectTransform _dayArea;
	public UnityEngine.UI.Button _sefiraButton;
	public UnityEngine.UI.Button _dayButton;

	public RectTransform DayLayout;
	public RectTransform EndingPanel;
	public RectTransform SeedPanel;
	public UnityEngine.UI.Button[] SeedButton;
	public UnityEngine.UI.Button[] EndingButton;
	public UnityEngine.UI.Text DayCountText;

	[Header("Sefira")]
	public List<StoryViewerSefiraPanel> sefiraPanels;
	
	public GameObject DayTextUnit_Sefira;
	public GameObject DayTextUnit_Day;

	[Header("Day")]
	private List<DayUnitButton> dayUnits = new List<DayUnitButton>();
	public List<string> dayStories = new List<string>();
	public List<string> seedStories = new List<string>();
	public List<string> endingStories = new List<string>();
	/// <summary>
	/// Maps a story id to the number shown after "Day ". It is filled with Dictionary.Add, so it
	/// must be empty before StoryInit runs or a repeated id throws; Start clears it first.
	/// </summary>
	private Dictionary<string, int> dayCount = new Dictionary<string, int>();

	// Use this for initialization
	void Awake()
	{
		Controller = this;
	}

	void Start () {
		bgm.SetActive (true);
		dayCount.Clear ();
		storyUI.Init();
		Init ();
		SetDay();
		GlobalAudioManager.instance.OnSceneLoad ();
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			storyUI.End();
		}
	}

	/// <summary>
	/// Ending ids in the order ending1, ending2 and ending3 add them to endingStories, and so to
	/// the EndingButton slots.
	/// </summary>
	static string[] endingText = new string[]
	{ "47_end", "48_end", "49_end" };
	
	private void StoryInit()
	{
		dayStories.Clear();
		seedStories.Clear();
		endingStories.Clear();
		
		if(GlobalEtcDataModel.instance.trueEndingDone)
		{
			endingStories.AddRange(endingText);

			// Numbers endings from 47, so "48_end" gets 47 + 1 = 48.
			for(int i = 0; i < endingText.Length; i++)
			{
				dayCount.Add(endingText[i], 47 + i);
			}
		}
		else
		{
			if(GlobalEtcDataModel.instance.ending1Done)
			{
				endingStories.Add(endingText[0]);
				dayCount.Add(endingText[0], 47);
			}

			if(GlobalEtcDataModel.instance.ending2Done)
			{
				endingStories.Add(endingText[1]);
				dayCount.Add(endingText[1], 48);
			}

			if(GlobalEtcDataModel.instance.ending3Done)
			{
				endingStories.Add(endingText[2]);
				dayCount.Add(endingText[2], 49);
			}
		}

		

		var list = StoryMemoryManager.instance.GetUnlockedDayStoryList();
		dayStories.AddRange(list);

		// Day stories are numbered by their position in the unlocked list starting at 1, so the
		// third id gets "Day 3".
		int i_day = 1;

		foreach(var id in list)
		{
			dayCount.Add(id, i_day++);
		}

		seedStories.AddRange(StoryMemoryManager.instance.GetUnlockedSeedStoryList());
	}

	private void SetDay(string key)
	{
		int day = -1;

		// Ids with no entry, such as seed and sefira stories, show "Day ?".
		if( !dayCount.TryGetValue(key, out day) )
		{
			DayCountText.text = "Day ?";
		}
		else
		{
			DayCountText.text = "Day " + day;
		}
	}

	void Init () {
		StoryInit();

		foreach(var sefira in sefiraPanels)
		{
			sefira.Init();
		}

		// Always 50 buttons. The i-th plays dayStories[i] when that many are unlocked, and the
		// rest stay disabled through _interactable.
		for(int i = 0; i < 50; i++)
		{
			var target = GameObject.Instantiate(DayTextUnit_Day);
			target.transform.SetParent(DayLayout.transform);
			target.transform.localScale = Vector3.one;
			DayUnitButton unit = target.GetComponent<DayUnitButton>();
			unit.dayText.text = (i + 1).ToString();
			unit.ReadGraphics();

			#region listener
			if(dayStories.Count > i)
			{
				// Copied into a loop-local so each listener keeps its own id.
				var id = dayStories[i];
				unit.onClick.AddListener( ()=>{ OnClickStory(id); } );
				unit.textId = id;
			}
			else
			{
				unit._interactable = false;
			}
			#endregion
		}
		
		#region setSeed
		{
			int count = seedStories.Count;
			for (int i = 0; i < SeedButton.Length; i++)
			{
				if (i < count)
				{
					var id = seedStories[i];
					SeedButton[i].onClick.AddListener(() => { OnClickStory(id); });
				}
				else
				{
					SeedButton[i].interactable = false;
				}
			}
		}
		#endregion

		#region setEnding	
		{
			int count = endingStories.Count;
			for (int i = 0; i < EndingButton.Length; i++)
			{
				// Buttons fill from slot 0 with no gaps. If only ending 2 is done, EndingButton[0]
				// plays "48_end" and the other two are disabled.
				if (i < count)
				{
					var id = endingStories[i];
					EndingButton[i].onClick.AddListener(() => { OnClickStory(id); });
				}
				else
				{
					EndingButton[i].interactable = false;
				}
			}

			// Lets storyUI return to the menu through OnEndStory when an episode ends.
			storyUI.SetEndCallback(OnEndStory);
		}
		#endregion
	}

	/// <summary>
	/// Destroys the tracked day units and every child of this object, then empties the tracked
	/// list.
	/// </summary>
	void ClearDayUnits()
	{
		foreach(var i in dayUnits)
		{
			Destroy(i.gameObject);
		}

		foreach(Transform i in transform)
		{
			if(i == transform) continue;
			Destroy(i.gameObject);
		}

		dayUnits.Clear();
	}

	public void OnClickStory(string storyId)
	{
        bgm.SetActive (false);
        ActiveControl.SetActive(false);
        // storyUI takes an array of ids, so one episode is wrapped as a single-element array.
        storyUI.LoadStory(new string[]{ storyId });
		SetDay(storyId);
	}

	public void OnEndStory() {
		// Unloads the episode's audio before the menu music and controls are turned back on.
		StoryBgm.instance.UnloadCurrentAudioClip ();
        bgm.SetActive(true);
        storyUI.Clear();
        ActiveControl.SetActive(true);
	}

	#region 버튼 이벤트 관련
	/// <summary>
	/// Tab switch: the active tab's button is disabled so it can't be pressed again, and the other
	/// is enabled. This overloads SetDay(string), which only sets the day text.
	/// </summary>
	public void SetDay(){
		_dayButton.interactable = false;
		_sefiraButton.interactable = true;
		_dayArea.gameObject.SetActive (true);
		_sefiraArea.gameObject.SetActive (false);
	}

	public void SetSefira(){
		_dayButton.interactable = true;
		_sefiraButton.interactable = false;
		_dayArea.gameObject.SetActive (false);
		_sefiraArea.gameObject.SetActive (true);
	}

	public void ReturnToTitle() {
        GlobalGameManager.instance.loadingScene = "DefaultEndScene";
        Controller.AudioCilp.PlayGlobal();
        GlobalGameManager.instance.loadingScreen.LoadTitleScene();
	}
	#endregion
}
