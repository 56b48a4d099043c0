/*
 * Runs a modal dialogue with a creature. StartObservation shows a yes/no check, and OnCheckYes
 * loads the module's opening text pages and moves the camera. OnCameraMoveEnd then starts paging,
 * and ProcessDesc shows one page per call. When the pages run out, ProcessSelect either ends the
 * observation or fills the answer boxes, and Select then ends it or jumps to another desc through
 * ChangeDesc. The shared flags shortConversation, endConversation and endAsFail decide whether an
 * end counts as success, and OnClose resets the screen after every end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class MaxObservation : MonoBehaviour

{
	/// <summary>
	/// Returns the component whose Awake ran last, or null before any Awake.
	/// </summary>
	public static MaxObservation instance
	{
		get
		{
			return MaxObservation._instance;
		}
	}

	void Awake()
	{
		// Registers first, then hides and resets everything through OnStageStart, so the screen
		// starts closed.
		MaxObservation._instance = this;
		this.OnStageStart();
	}

	/// <summary>
	/// selectEnable gates the other handlers: ProcessDesc does nothing while choices show, and
	/// Select only pages while they are hidden.
	/// </summary>
	private void SelectSetActive(bool state)
	{
		this.selectEnable = state;
		foreach (Text text in this.selectBox)
		{
			text.gameObject.SetActive(state);
		}
	}

	public void OnStageStart()
	{
		this.pauseUI.gameObject.SetActive(false);
		this.CloseCheckOverlay();
		this.CloseSelectOverlay();
		this.descList = null;
		this.currentDesc = 0;
		this.descMax = 0;
		this.OnClose();
		this.lastSelected = null;
	}

	public void SetColorAsDef()
    	{
		foreach (Text text in this.selectBox)
		{
			text.color = normalColor;
		}
	}
	
	/// <summary>
	/// Shows only the confirmation section; the text area, arrow and noise stay hidden until the
	/// player confirms.
	/// </summary>
	public void OnCheck()
	{
		this.Root.gameObject.SetActive(true);
		this.CheckSection.gameObject.SetActive(true);
		this.ProcessSetion.gameObject.SetActive(false);
		this.arrow.gameObject.SetActive(false);
		this.NoiseArea.gameObject.SetActive(false);
	}

	public void OnCheckClose()
	{
		this.NoiseArea.gameObject.SetActive(true);
		this.CheckSection.gameObject.SetActive(false);
	}

	public void OnProcessStart()
	{
		this.CheckSection.gameObject.SetActive(false);
		this.ProcessSetion.gameObject.SetActive(true);
		this.arrow.gameObject.SetActive(true);
	}

	public void OnClose()
	{
		this.timeDisplay = false;
		this.pauseUI.gameObject.SetActive(false);
		this.NoiseArea.gameObject.SetActive(false);
		this.SelectSetActive(false);
		this.currentTarget = null;
		this._module = null;
		this.isEnabled = false;
		this.lastSelected = null;
		this.Root.gameObject.SetActive(false);
	}

	private void CloseCheckOverlay()
	{
		foreach (Text text in this.OverlayText)
		{
			text.transform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// selectBox is indexed by position in SelectOverlay, so it needs at least as many entries.
	/// </summary>
	private void CloseSelectOverlay()
	{
		int num = 0;
		foreach (Image image in this.SelectOverlay)
		{
			image.gameObject.SetActive(false);
			this.selectBox[num].color = this.normalColor;
			num++;
		}
	}

	public void StartObservation(CreatureModel model)
	{
		this.lastSelected = null;
		Notice.instance.Send(NoticeName.TurnOffUI, new object[0]);
		this.pauseUI.gameObject.SetActive(true);
		this.CloseCheckOverlay();
		this.CloseSelectOverlay();
		this.currentTarget = model;
		// The module is kept until OnClose and drives every later step of the dialogue.
		this._module = model.metaInfo.maxObserveModule;
		this.OnCheck();
	}

	/// <summary>
	/// Each call shows descList[currentDesc] and then advances. With descMax 3, calls one to three
	/// show pages 0, 1 and 2, and the fourth hands over to ProcessSelect.
	/// </summary>
	public void ProcessDesc()
	{
		if (this.selectEnable)
		{
			return;
		}
		if (this.currentDesc == this.descMax)
		{
			this.descTextBox.gameObject.SetActive(false);
			this.arrow.gameObject.gameObject.SetActive(false);
			this.ProcessSelect();
			return;
		}
		this.descTextBox.gameObject.SetActive(true);
		string text = this.descList[this.currentDesc++];
		this.descTextBox.text = text;
	}

	public void ChangeDesc(int id)
	{
		CreatureMaxObserve.Desc desc = this.module.GetDesc(id);
		this.lastSelected = desc;
		// A selectId of 0 marks this desc as the last one; any other id loads the choices that
		// follow it.
		if (desc.selectId == 0)
		{
			this.endConversation = true;
		}
		else
		{
			CreatureMaxObserve.Select select = this.module.GetSelect(desc.selectId);
			this._select = select;
		}
		if (desc != null)
		{
			// Paging restarts from the new desc's first page.
			this.currentDesc = 0;
			this.descMax = desc.count;
			this.descList = desc.texts;
		}
		this.SelectSetActive(false);
		// Paging resumes directly, with no camera move between choices.
		this.OnCameraMoveEnd();
	}

	/// <summary>
	/// Runs after the last page. A creature script with its own finish rule decides endAsFail at
	/// the end; then a failure or a success ends the dialogue, and otherwise the choices are shown.
	/// </summary>
	private void ProcessSelect()
	{
		if (this.endConversation && this.currentTarget.script != null && this.currentTarget.script.HasUniqueMaxObservationFinish())
		{
			if (this.currentTarget.script.UniqueMaxObservationFinish(this.lastSelected))
			{
				this.endAsFail = false;
			}
			else
			{
				this.endAsFail = true;
			}
		}
		if (this.endAsFail && this.endConversation)
		{
			Debug.Log("관찰 실패");
			this.ObserveFail();
			this.OnClose();
			this.endAsFail = false;
			this.shortConversation = false;
			return;
		}
		if (this.shortConversation || this.endConversation)
		{
			this.ObserveSuccess();
			// The creature's instance id is stamped on the module before the module is handed to
			// the scene saver.
			this.module.angela.creatureid = this.currentTarget.instanceId;
			GlobalGameManager.instance.sceneDataSaver.AddMaxObservedCreautre(this.module);
			this.OnClose();
			this.shortConversation = false;
			this.endConversation = false;
			return;
		}
		// While this timer is started, Select ignores clicks; Update advances it in unscaled time.
		this.clickDelayTimer.StartTimer((float)this.clickDelay);
		this.SelectSetActive(true);
		int num = 0;
		// Fills box i with option i and leaves selectIndex at the last filled box, which the hover
		// handlers use as their bound. With 2 options and 4 boxes, boxes 0 and 1 get text and 2
		// and 3 are hidden.
		for (int i = 0; i < this.select.list.Count; i++)
		{
			Text text = this.selectBox[i];
			text.text = this.select.list[i].desc;
			num = i;
			this.selectIndex = i;
		}
		for (int j = num + 1; j < this.selectBox.Count; j++)
		{
			this.selectBox[j].gameObject.SetActive(false);
		}
	}

	public void OnCheckYes()
	{
		Notice.instance.Send(NoticeName.TurnOffUI, new object[0]);
		this.pauseUI.SetActive(false);
		this.descList = this.module.initialDesc.texts;
		this.descMax = this.module.initialDesc.count;
		this.currentDesc = 0;
		this.selectIndex = 0;
		this.endConversation = false;
		// Without an initial select, the opening pages alone end in success.
		if (this.module.initialSelect == null)
		{
			this.shortConversation = true;
		}
		else
		{
			this.shortConversation = false;
			this._select = this.module.initialSelect;
		}
		this.isEnabled = true;
		// Switches the creature's animator to unscaled time; OnObserveEnd sets it back to Normal.
		this.currentTarget.Unit.animTarget.animator.updateMode = AnimatorUpdateMode.UnscaledTime;
		CameraMover.instance.GenObserveMovement(this.currentTarget);
		// Pads the id to three digits, so 7 becomes "007".
		string text = this.currentTarget.instanceId.ToString("000");
		this.CreatureIndex.text = text;
		this.CreatureSerialNumber.text = "(" + this.currentTarget.metaInfo.codeId + ")";
		this.timeDisplay = true;
		this.OnCheckClose();
	}

	public void OnCameraMoveEnd()
	{
		this.OnProcessStart();
		this.ProcessDesc();
	}

	public void OnCheckNo()
	{
		this.OnClose();
	}

	/// <summary>
	/// While no choices show, any call just turns the page. Clicks are ignored if the index is out
	/// of range or the delay timer is running. A targetId of -1 ends the dialogue, with isAnswer
	/// deciding success; any other target jumps to that desc.
	/// </summary>
	public void Select(int index)
	{
		if (!this.selectEnable)
		{
			this.ProcessDesc();
			return;
		}
		if (index >= this.currentSelectCount)
		{
			return;
		}
		if (this.clickDelayTimer.started)
		{
			return;
		}
		CreatureMaxObserve.Select.SelectNode selectNode = this.select.list[index];
		// Calls the creature script without a null check, so Select needs currentTarget.script to
		// be set.
		this.currentTarget.script.OnSelectMaxObservation(index);
		if (selectNode.isAnswer)
		{
			this.endAsFail = false;
		}
		else
		{
			this.endAsFail = true;
		}
		if (selectNode.targetId == -1)
		{
			if (this.endAsFail)
			{
				this.ObserveFail();
				this.OnClose();
				this.endAsFail = false;
				this.shortConversation = false;
			}
			else
			{
				this.ObserveSuccess();
				this.module.angela.creatureid = this.currentTarget.instanceId;
				GlobalGameManager.instance.sceneDataSaver.AddMaxObservedCreautre(this.module);
				this.OnClose();
				this.shortConversation = false;
				this.endConversation = false;
			}
		}
		else
		{
			this.ChangeDesc(selectNode.targetId);
			this.CloseSelectOverlay();
		}
	}

	private void ObserveSuccess()
	{
		// The notice carries null and then the creature. The level is raised before the camera and
		// animator are restored.
		Notice.instance.Send(NoticeName.OnMaxObserveSuccess, new object[]
		{
			null,
			this.currentTarget
		});
		this.currentTarget.AddObservationLevel();
		this.OnObserveEnd();
	}

	private void ObserveFail()
	{
		this.OnObserveEnd();
	}

	/// <summary>
	/// Shared by both endings: restores the animator, leaves the camera's observe mode and moves
	/// the camera back to the creature's room at saveOrtho.
	/// </summary>
	private void OnObserveEnd()
	{
		this.currentTarget.Unit.animTarget.animator.updateMode = AnimatorUpdateMode.Normal;
		CameraMover.instance.OnObserveEnded();
		CameraMover.instance.CameraMoveEvent(this.currentTarget.Unit.room.transform.position, this.saveOrtho);
		this.currentDesc = 0;
	}

	public void Update()
	{
		// Nothing runs unless OnCheckYes has enabled the screen; OnClose disables it again.
		if (!this.isEnabled)
		{
			return;
		}
		if (this.clickDelayTimer.started && this.clickDelayTimer.RunTimer())
		{
		}
		if (this.timeDisplay)
		{
			if (!this.CurrentTime.gameObject.activeInHierarchy)
			{
				this.CurrentTime.gameObject.SetActive(true);
			}
			// Real time since startup shown as hh:mm:ss:mmm. For example, 3725.5 s gives
			// "01:02:05:500", and the hours wrap after 24.
			float realtimeSinceStartup = Time.realtimeSinceStartup;
			TimeSpan timeSpan = TimeSpan.FromSeconds((double)realtimeSinceStartup);
			string text = string.Format("{0:D2}:{1:D2}:{2:D2}:{3:D3}", new object[]
			{
				timeSpan.Hours,
				timeSpan.Minutes,
				timeSpan.Seconds,
				timeSpan.Milliseconds
			});
			this.CurrentTime.text = text;
		}
		else if (this.CurrentTime.gameObject.activeInHierarchy)
		{
			this.CurrentTime.gameObject.SetActive(false);
		}
		// Only keys turn pages here: a held left mouse button, a right or middle click, or Escape
		// does not. At the last page it stops, so reaching the choices takes a Select call.
		if (!this.descTextBox.gameObject.activeInHierarchy)
		{
			return;
		}
		if (!Input.anyKeyDown)
		{
			return;
		}
		if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2))
		{
			return;
		}
		if (Input.GetKey(KeyCode.Escape))
		{
			return;
		}
		if (this.currentDesc == this.descMax)
		{
			return;
		}
		this.ProcessDesc();
	}

	public void OnCheckOverlayEnter(int index)
	{
		this.OverlayText[index].transform.localScale = new Vector3(1.1f, 1.1f, 1f);
	}

	public void OnCheckOverlayExit(int index)
	{
		this.OverlayText[index].transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Reacts only while choices show and only for boxes up to the last filled one; the hovered box
	/// is recoloured and all others reset.
	/// </summary>
	public void OnSelectOverlayEnter(int index)
	{
		if (!this.selectEnable)
		{
			return;
		}
		if (index > this.selectIndex)
		{
			return;
		}
		this.SelectOverlay[index].gameObject.SetActive(true);
		for (int num = 0; num < this.selectBox.Count; num++)
		{
			if (index == num)
			{
				this.selectBox[num].color = this.overlayColor;
			}
			else
			{
				this.selectBox[num].color = this.normalColor;
			}
		}
	}

	public void OnSelectOverlayExit(int index)
	{
		if (!this.selectEnable)
		{
			return;
		}
		if (index > this.selectIndex)
		{
			return;
		}
		this.SelectOverlay[index].gameObject.SetActive(false);
		this.selectBox[index].color = this.normalColor;
	}

	
	private int currentSelectCount
	{
		get
		{
			return this.select.list.Count;
		}
	}

	private float gameTime
	{
		get
		{
			return GlobalGameManager.instance.playTime;
		}
	}

	private CreatureMaxObserve.Select select
	{
		get
		{
			return this._select;
		}
	}

	private CreatureMaxObserve module
	{
		get
		{
			return this._module;
		}
	}
	
	/// <summary>
	/// Orthographic size the camera returns to after an observation ends.
	/// </summary>
	private float saveOrtho = 9f;

	private static MaxObservation _instance;

	public Color normalColor;

	public Color overlayColor;

	public Color nonOverlayedColor;

	public Color overlayedHideColor;

	public GameObject pauseUI;

	public GameObject Root;

	public GameObject CheckSection;

	public GameObject ProcessSetion;

	public GameObject NoiseArea;

	public Text descTextBox;

	public GameObject arrow;

	public List<Text> selectBox;

	public Text CreatureIndex;

	public Text CreatureSerialNumber;

	public Text CurrentTime;

	[NonSerialized]
	public CreatureModel currentTarget;

	private CreatureMaxObserve _module;

	private CreatureMaxObserve.Select _select;

	/// <summary>
	/// The last desc jumped to; it is passed to the creature script's own finish rule.
	/// </summary>
	private CreatureMaxObserve.Desc lastSelected;

	private List<string> descList;

	private int currentDesc;

	private int descMax;

	public bool isEnabled;

	/// <summary>
	/// Set when the module has no initial select.
	/// </summary>
	private bool shortConversation;

	/// <summary>
	/// Set when the current desc has selectId 0.
	/// </summary>
	private bool endConversation;

	private bool selectEnable;

	private int selectIndex;

	/// <summary>
	/// Set by choosing a non-answer or by the creature's finish rule; it is cleared after a failure
	/// is handled.
	/// </summary>
	private bool endAsFail;

	private UnscaledTimer clickDelayTimer = new UnscaledTimer();

	public float clickDelay = 1f;

	public Image[] SelectOverlay;

	public Text[] OverlayText;

	/// <summary>
	/// Turns the clock shown in Update on or off.
	/// </summary>
	private bool timeDisplay = true;
}
