/*
 * Tracks which UI windows are open and closes them on background clicks and on TurnOffUI notices.
 * Windows register with Activate in one of five position slots, and a new window closes the one
 * already holding its slot. OnEnter and OnExit record which window the pointer is over. A left
 * click on the background closes nothing while that is set, and otherwise closes every slotted
 * window plus the command, agent and creature info windows. A right click closes only the slotted
 * windows. The manager also plays the confirm and cannot sounds and supplies the UI camera.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// UI 활성화 시스템을 도와주는 class
/// </summary>
public class UIActivateManager : MonoBehaviour, IObserver
{
    /// <summary>
    /// 기본적으로 Current는 None
    /// 1. Enter에서 바꿔주고,
    /// 2. Exit에서 None-type으로 바꿔준다.
    /// 
    /// </summary>
    private IActivatableObject currentTarget;

    /// <summary>
    /// Indexed by casting ActivatableObjectPos to int, so each position value must lie from 0 to 4.
    /// </summary>
    public IActivatableObject[] activated = new IActivatableObject[5];
    private List<IActivatableObject> uiList = new List<IActivatableObject>();

    /// <summary>
    /// Set in Awake, so the last instance to wake is the one returned.
    /// </summary>
    private static UIActivateManager _instance;
    public static UIActivateManager instance { get { return _instance; } }

    //UI용 카메라
    public Camera UICamera;

    public AudioSource player;
    public AudioClip confirm;
    public AudioClip cannot;

    public void OnEnable()
    {
        Notice.instance.Observe(NoticeName.TurnOffUI, this);
        Notice.instance.Observe(NoticeName.TurnOnUI, this);
    }

    public void OnDisable()
    {
        Notice.instance.Remove(NoticeName.TurnOffUI, this);
        Notice.instance.Remove(NoticeName.TurnOnUI, this);
    }

    public void Awake()
    {
        _instance = this;
    }

	// Use this for initialization
	void Start () {
        // Needs ManualUI.Instance and its canvas to exist by the time Start runs.
        ManualUI.Instance.rootCanvas.worldCamera = UICamera;
	}
	
	// Update is called once per frame
	public void Update () {

    }

    public void OnConfirm()
    {
        player.PlayOneShot(confirm);
    }

    public void OnCannot()
    {
        player.PlayOneShot(cannot);
    }

    public void Activate(IActivatableObject target, ActivatableObjectPos pos)
    {
        // The previous occupant is closed before being replaced, so at most one window stays open
        // per position; passing the same window again closes it and then stores it again.
        if(activated[(int)pos] != null)
        {
            activated[(int)pos].Close();
        }
        activated[(int)pos] = target;
    }

    public void Deactivate(ActivatableObjectPos pos)
    {
        // Only clears the slot and does not call Close on what was there.
        activated[(int)pos] = null;
    }

    /// <summary>
    /// Icon Window등에서 들어온다
    /// </summary>
    public void OnEnter(IActivatableObject target)
    {
        currentTarget = target;
    }

    /// <summary>
    /// icon window에서 들어온다
    /// </summary>
    public void OnExit()
    {
        currentTarget = null;
    }

    /// <summary>
    /// 배경을 왼쪽 클릭할 경우 수행될 일련의 동작
    /// </summary>
    public void OnClickBackGround(BaseEventData eventData)
    {
        // The handler expects a PointerEventData, since the button is read straight from the cast
        // result.
        PointerEventData edata = eventData as PointerEventData;

        if(edata.button == PointerEventData.InputButton.Left)
        {
            //좌클릭에서는 창 아무 것도 처리하지 않음
            if (currentTarget != null)
            {
                return;
            }
            foreach (var e in activated)
            {
                if (e == null)
                {
                    continue;
                }

                e.Close();
            }

            if(CommandWindow.CommandWindow.CurrentWindow != null)
            {
                CommandWindow.CommandWindow.CurrentWindow.CloseWindow();
            }

            if (AgentInfoWindow.currentWindow != null)
            {
                AgentInfoWindow.currentWindow.CloseWindow();
            }

            // The creature window is tested by IsEnabled rather than for null, so CurrentWindow
            // must always exist.
            if (CreatureInfoWindow.CurrentWindow.IsEnabled)
            {
                CreatureInfoWindow.CurrentWindow.CloseWindow();
            }
        }
        else if (edata.button == PointerEventData.InputButton.Right)
        {
            OnClickRightButton();
        }
    }

    /// <summary>
    /// 어떤 화면이라도 나에게는 직접적으로 간섭하지 않는다. 단 BackGround 제외
    /// </summary>
    public void OnClickRightButton()
    {
        // Unlike a left click, this closes only the slotted windows and leaves the command, agent
        // and creature windows open.
        foreach (var e in activated)
        {
            if (e == null)
            {
                continue;
            }

            e.Close();
        }
        // Clearing the target lets the next left background click close windows even if OnExit was
        // never received.
        currentTarget = null;
    }

    public Camera GetCam()
    {
        return UICamera;
    }

    public void AddUI(IActivatableObject target)
    {
        // A window is added only once, however often it registers.
        if(!uiList.Contains(target))
        {
            uiList.Add(target);
        }
    }

    public void CloseAll()
    {
        OnClickRightButton();
    }

    public void OnNotice(string notice, params object[] param)
    {
        // TurnOffUI closes every slotted window, while TurnOnUI takes no action here.
        if (notice == NoticeName.TurnOffUI)
        {
            CloseAll();
        }
        else if (notice == NoticeName.TurnOnUI)
        {
        }
    }
}
