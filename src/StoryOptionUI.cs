/*
 * Runs a story-mode menu with three buttons, for the log, settings and sefira windows. Other code
 * opens and closes those windows through delegates that it registers with SetOpenDelegate and
 * SetCloseDelegate. Making a button non-interactable marks its window as open. The matching Reset
 * method makes the button interactable again, calls the close delegate and clears that window's
 * slot in isOpenedPanel. Every frame, Update reads the button states to show icons, toggle the
 * logo and drive the root animator, and it routes Escape to EscapeUI or ManualUI.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StoryOptionUI : MonoBehaviour
{
	public delegate void DelegateEvent();

	/// <summary>
	/// Selects which delegate field SetOpenDelegate and SetCloseDelegate assign.
	/// </summary>
	public enum EventType
	{
		LOG,
		SETTING,
		SEFIRA
	}

	private StoryOptionUI.DelegateEvent _logWindowOpen;
	private StoryOptionUI.DelegateEvent _sefiraWindowOpen;
	private StoryOptionUI.DelegateEvent _settingWindowOpen;
	private StoryOptionUI.DelegateEvent _logWindowClose;
	private StoryOptionUI.DelegateEvent _sefiraWindowClose;
	private StoryOptionUI.DelegateEvent _settingWindowClose;
	public Button LogButton;
	public Button OptionButton;
	public Button SefiraButton;
	public RectTransform SefiraPanel;
	public Button LogoButton;
	public Image LogoIcon;
	public GameObject ActiveControl;
	public GameObject RootIcon;
	public GameObject OptionIcon;
	public GameObject LogIcon;
	public GameObject SefiraIcon;
	public Animator RootButtonAnim;
	private bool _panelOpened;
	private bool isEntered;
	/// <summary>
	/// One slot per window: 0 is log, 1 is setting and 2 is sefira. OnExit reads these slots to
	/// decide whether the panel may collapse.
	/// </summary>
	private bool[] isOpenedPanel = new bool[3];

	/// <summary>
	/// The setter goes through SetPanelState, so ActiveControl and the logo scale always follow
	/// this flag.
	/// </summary>
	public bool PanelOpened
	{
		get
		{
			return this._panelOpened;
		}
		private set
		{
			this._panelOpened = value;
			this.SetPanelState(value);
		}
	}

	private void Update()
	{
		// flag stays true only when all three buttons are interactable, meaning no window is
		// marked open. In that case the logo icon is shown and the animator's "Active" is raised.
		bool flag = true;
		if (!this.LogButton.interactable)
		{
			if (flag)
			{
				flag = false;
			}
			if (!this.LogIcon.activeInHierarchy)
			{
				this.LogIcon.SetActive(true);
			}
		}
		else if (this.LogIcon.activeInHierarchy)
		{
			this.LogIcon.SetActive(false);
		}
		if (!this.OptionButton.interactable)
		{
			if (flag)
			{
				flag = false;
			}
			if (!this.OptionIcon.activeInHierarchy)
			{
				this.OptionIcon.SetActive(true);
			}
		}
		else if (this.OptionIcon.activeInHierarchy)
		{
			this.OptionIcon.SetActive(false);
		}
		if (!this.SefiraButton.interactable)
		{
			if (flag)
			{
				flag = false;
			}
			if (!this.SefiraIcon.activeInHierarchy)
			{
				this.SefiraIcon.SetActive(true);
			}
		}
		else if (this.SefiraIcon.activeInHierarchy)
		{
			this.SefiraIcon.SetActive(false);
		}
		if (flag)
		{
			this.LogoIcon.gameObject.SetActive(true);
			// While isEntered is set, Update leaves the animator alone. OnRootButtonEnter has
			// already forced "Active" to false.
			if (!this.isEntered && !this.RootButtonAnim.GetBool("Active"))
			{
				this.RootButtonAnim.SetBool("Active", true);
			}
		}
		else
		{
			this.LogoIcon.gameObject.SetActive(false);
			if (!this.isEntered && this.RootButtonAnim.GetBool("Active"))
			{
				this.RootButtonAnim.SetBool("Active", false);
			}
		}
		// Escape takes the first of these that applies: it closes an open EscapeUI, else it closes
		// the manual if its canvas is active, else it opens EscapeUI.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if ((UnityEngine.Object)EscapeUI.instance != (UnityEngine.Object)null)
			{
				if (EscapeUI.instance.IsOpened)
				{
					EscapeUI.CloseWindow();
				}
				else if (ManualUI.Instance.rootCanvas.gameObject.activeInHierarchy)
				{
					ManualUI.Instance.CloseManual();
				}
				else
				{
					EscapeUI.OpenWindow();
				}
			}
			else
			{
				// With no EscapeUI instance, Escape resets all three buttons, which runs every
				// close delegate.
				this.ButtonInit();
				if ((UnityEngine.Object)EscapeUI.instance != (UnityEngine.Object)null && !ManualUI.Instance.rootCanvas.gameObject.activeInHierarchy)
				{
					EscapeUI.OpenWindow();
				}
			}
		}
	}

	public void OpenWindow()
	{
	}

	public void OnOpen()
	{
		this.PanelOpened = true;
		this.LogoButton.interactable = false;
		this.OnRootButtonEnter();
	}

	public void OnExit()
	{
		// The panel collapses only if no slot in isOpenedPanel is true. Otherwise only the hover
		// state is cleared, so an open window keeps the panel expanded.
		bool allPanelsClosed = true;
		bool[] array = this.isOpenedPanel;
		for (int i = 0; i < array.Length; i++)
		{
			bool panelOpen = array[i];
			if (panelOpen)
			{
				allPanelsClosed = false;
				break;
			}
		}
		if (allPanelsClosed)
		{
			this.PanelOpened = false;
			this.LogoButton.interactable = true;
			// Calling OnPointerExit with null clears the button's pointer-inside state, so the
			// button does not keep its hover look after it is re-enabled.
			this.LogoButton.OnPointerExit(null);
		}
		this.OnRootButtonExit();
	}

	public void Init()
	{
		this.PanelOpened = false;
	}

	public void SetPanelState(bool state)
	{
		this.ActiveControl.SetActive(state);
		if (state)
		{
			// When open, the logo is enlarged to 1.664 times on x and y. When closed it goes back
			// to unit scale.
			this.LogoButton.transform.localScale = new Vector3(1.664f, 1.664f, 1f);
		}
		else
		{
			this.LogoButton.transform.localScale = Vector3.one;
		}
	}

	private void ButtonInit()
	{
		this.OnClickLogReset();
		this.OnClickOptionReset();
		this.OnClickSefiraReset();
	}

	/// <summary>
	/// The other two windows are reset first so that at most one window is marked open. The
	/// disabled button is what makes Update show LogIcon.
	/// </summary>
	public void OnClickLog()
	{
		this.OnClickOptionReset();
		this.OnClickSefiraReset();
		this.LogButton.interactable = false;
		if (this._logWindowOpen != null)
		{
			this._logWindowOpen();
		}
		this.isOpenedPanel[0] = true;
	}

	/// <summary>
	/// The close delegate runs whether or not the log was open, because ButtonInit resets all three
	/// windows together.
	/// </summary>
	public void OnClickLogReset()
	{
		this.LogButton.interactable = true;
		this.LogButton.OnPointerExit(null);
		if (this._logWindowClose != null)
		{
			this._logWindowClose();
		}
		this.isOpenedPanel[0] = false;
	}

	public void OnClickOption()
	{
		if (this._settingWindowOpen != null)
		{
			this._settingWindowOpen();
		}
	}

	public void OnClickOptionReset()
	{
		this.OptionButton.interactable = true;
		this.OptionButton.OnPointerExit(null);
		if (this._settingWindowClose != null)
		{
			this._settingWindowClose();
		}
		this.isOpenedPanel[1] = false;
	}

	public void OnClickSefira()
	{
		// This follows the same pattern as OnClickLog: the other windows are closed first, then
		// this button is disabled and slot 2 is set.
		this.OnClickOptionReset();
		this.OnClickLogReset();
		this.SefiraButton.interactable = false;
		if (this._sefiraWindowOpen != null)
		{
			this._sefiraWindowOpen();
		}
		this.isOpenedPanel[2] = true;
	}

	public void OnClickSefiraReset()
	{
		this.SefiraButton.interactable = true;
		this.SefiraButton.OnPointerExit(null);
		if (this._sefiraWindowClose != null)
		{
			this._sefiraWindowClose();
		}
		this.isOpenedPanel[2] = false;
	}

	private void Start()
	{
		this.PanelOpened = false;
	}

	public void OnButtonReset()
	{
		this.ButtonInit();
	}

	public void SetOpenDelegate(StoryOptionUI.DelegateEvent d, StoryOptionUI.EventType type)
	{
		// A null d clears the stored delegate, since every call site checks for null before
		// invoking. SETTING is matched in the default branch.
		switch (type)
		{
		case StoryOptionUI.EventType.LOG:
			this._logWindowOpen = d;
			break;
		case StoryOptionUI.EventType.SEFIRA:
			this._sefiraWindowOpen = d;
			break;
		default:
			if (type == StoryOptionUI.EventType.SETTING)
			{
				this._settingWindowOpen = d;
			}
			break;
		}
	}

	public void SetCloseDelegate(StoryOptionUI.EventType type, StoryOptionUI.DelegateEvent d)
	{
		switch (type)
		{
		case StoryOptionUI.EventType.LOG:
			this._logWindowClose = d;
			break;
		case StoryOptionUI.EventType.SEFIRA:
			this._sefiraWindowClose = d;
			break;
		default:
			if (type == StoryOptionUI.EventType.SETTING)
			{
				this._settingWindowClose = d;
			}
			break;
		}
	}

	public void OnClick()
	{
		this.OnButtonReset();
	}

	/// <summary>
	/// OnOpen calls this and OnExit calls OnRootButtonExit, so Update's animator changes pause
	/// while the pointer is on the root button.
	/// </summary>
	public void OnRootButtonEnter()
	{
		this.isEntered = true;
		this.RootButtonAnim.SetBool("Active", false);
	}

	public void OnRootButtonExit()
	{
		this.isEntered = false;
	}
}
