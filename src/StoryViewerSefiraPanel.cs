/*
 * Fills one sefira's panel with six numbered buttons built from StoryViewer's DayTextUnit_Sefira
 * prefab and tinted with that sefira's colour. The first buttons play its unlocked stories in list
 * order through StoryViewer.Controller, and the rest are disabled. Init is called from
 * StoryViewer's Start, after Controller has been set in Awake.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class StoryViewerSefiraPanel : MonoBehaviour {
	public SefiraEnum sefiraEnum = SefiraEnum.DUMMY;
	public Text sefiraName;
	public RectTransform layoutParent;
	List<GameObject> list = new List<GameObject>();
	private List<string> stories = new List<string>();

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	private void Clear()
	{
		foreach(var i in list)
		{
			Destroy(i);
		}

		foreach(Transform i in layoutParent.transform)
		{
			Destroy(i.gameObject);
		}
		list.Clear();
	}

	public void Init()
	{
		// Removes tracked instances and anything else under layoutParent, so repeated Init calls
		// don't stack buttons.
		Clear();

		Color c = UIColorManager.instance.GetSefiraColor(sefiraEnum).imageColor;
		
		sefiraName.text = SefiraName.GetSefiraCharName(sefiraEnum);
		sefiraName.color = c;

		var prefab = StoryViewer.Controller.DayTextUnit_Sefira;
		
		stories.Clear();
		stories.AddRange(StoryMemoryManager.instance.GetUnlockedSefiraStoryList(sefiraEnum));
		
		for(int i = 0; i < 6; i ++)
		{
			var target = GameObject.Instantiate(prefab);
			list.Add(target);
			RectTransform instance = target.GetComponent<RectTransform>();
			instance.SetParent(layoutParent);
			instance.transform.localScale = Vector3.one;
			DayUnitButton unit = target.GetComponent<DayUnitButton>();
			// Tinted before ReadGraphics, so the sefira colour becomes the frame's normal colour
			// and, at alpha 0.3, its disabled colour.
			unit.frame.color = c;
			unit.ReadGraphics();
			unit.dayText.text = (i + 1).ToString();

			if(stories.Count > i)
			{
				var id = stories[i];
				unit.onClick.AddListener( ()=>{ OnClick(id); } );
			}
			else
			{
				unit._interactable = false;
			}
		}
	}

	public void OnClick(string s)
	{
		StoryViewer.Controller.OnClickStory(s);
	}
}
