/*
 * Pages through a row of manual menus with on-screen left and right buttons or the keyboard. It
 * shows a "current/total" counter and reports each page change to the tutorial controller. One 0.2
 * second unscaled timer limits both key presses and button clicks, so each input moves one page.
 * Going right from the last page does not advance: it calls the tutorial controller and resets the
 * cursor and the camera. The overlay animator is opened and closed apart from paging, and
 * menuExported makes repeated enter or exit calls do nothing.
 */
using System;
using Legacy;
using UnityEngine;
using UnityEngine.UI;

public class ManualObjectScript : MenuScript
{
	public Animator menuAnim;

	public bool menuExported;

	private int minIndex;

	public GameObject left;

	public GameObject right;

	public Text currentText;

	/// <summary>
	/// Index of the last menu. It falls back to 0 when there are no menus, so SelectMenu's edge
	/// checks still compare against an index that can be reached.
	/// </summary>
	private int maxIndex
	{
		get
		{
			if (menus.Length == 0)
			{
				return 0;
			}
			return menus.Length - 1;
		}
	}

	private const float clickTerm = 0.2f;

	private UnscaledTimer clickTermTimer = new UnscaledTimer();

	public override void Start()
	{
		base.Start();
		SetFirst();
	}

	private void Update()
	{
		if (!clickTermTimer.started)
		{
			if (Input.anyKeyDown)
			{
				// A key-down event while the left mouse button is held does not page, so a mouse
				// click does not also count as a keyboard step.
				if (Input.GetMouseButton(0))
				{
					return;
				}
				if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.UpArrow))
				{
					OnClickLeft();
				}
				else
				{
					// Any key other than left or up goes forward, not only right or down.
					OnClickRight();
				}
				clickTermTimer.StartTimer(0.2f);
				return;
			}
		}
		else
		{
			clickTermTimer.RunTimer();
		}
		try
		{
			// The counter is 1-based: index 2 of 5 menus shows 3/5.
			currentText.text = currentIndex + 1 + "/" + menus.Length;
		}
		catch (Exception)
		{
		}
	}

	public override void OnClick(Button target)
	{
		base.OnClick(target);
	}

	public void OnSelectOverlayEnter()
	{
		if (!menuExported)
		{
			menuAnim.SetBool("Open", true);
			menuExported = true;
		}
	}

	public void OnSelectOverlayExit()
	{
		if (menuExported)
		{
			menuAnim.SetBool("Open", false);
			menuExported = false;
		}
	}

	public void OnClickLeft()
	{
		if (!clickTermTimer.started)
		{
			clickTermTimer.StartTimer(0.2f);
			if (currentIndex != minIndex)
			{
				SelectMenu(currentIndex - 1);
				TutorialController.instance.OnManualIndexSet(currentIndex);
			}
		}
	}

	public void SetFirst()
	{
		SelectMenu(0);
		// Stopping the timer lets the next input act at once after a reset to the first page.
		clickTermTimer.StopTimer();
		if ((bool)TutorialController.instance)
		{
			TutorialController.instance.OnManualIndexSet(0);
		}
		right.gameObject.SetActive(true);
	}

	public override void SelectMenu(int index)
	{
		base.SelectMenu(index);
		// With a single menu, index 0 is also maxIndex, but this branch wins, so the right button
		// stays visible and leads out of the manual.
		if (index == 0)
		{
			left.gameObject.SetActive(false);
			right.gameObject.SetActive(true);
		}
		else if (index == maxIndex)
		{
			left.gameObject.SetActive(true);
			right.gameObject.SetActive(false);
		}
		else
		{
			left.gameObject.SetActive(true);
			right.gameObject.SetActive(true);
		}
	}

	public void OnClickRight()
	{
		if (!clickTermTimer.started)
		{
			clickTermTimer.StartTimer(0.2f);
			if (currentIndex == maxIndex)
			{
				TutorialController.instance.CallManaul();
				CursorManager.instance.CursorSet(MouseCursorType.NORMAL);
				CameraMover.instance.SetSettingToStart();
			}
			else
			{
				SelectMenu(currentIndex + 1);
				TutorialController.instance.OnManualIndexSet(currentIndex);
			}
		}
	}

	/// <summary>
	/// Each time the object is enabled it goes back to page 0.
	/// </summary>
	private void OnEnable()
	{
		SetFirst();
	}
}
