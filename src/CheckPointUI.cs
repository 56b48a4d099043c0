/*
 * Shows a two-part checkpoint banner that names the day, then closes it on a key press or a
 * timeout and runs an optional callback. OnCheckpointUpdate fills the text, resets both movers,
 * shows the controller and starts the effect and auto-close timers. Key presses are ignored until
 * the effect timer allows closing. After a checkpoint update they are also ignored until the
 * loading-end notice arrives, which Start subscribes to and OnDestroy unsubscribes from.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckPointUI : MonoBehaviour, IObserver
{
    public UIContentMover upperMover;
    private UnscaledTimer _autoDisableTimer = new UnscaledTimer();
    public UIContentMover lowerMover;
    public UIController controller;

    public bool ObserveNotice = true;
    public bool CanClose;
    public float effectTime = 5f;
    public bool AutoDisable;
    public float autoDisableTime = 10f;
    UnscaledTimer effectTimer = new UnscaledTimer();
    public delegate void EndEvnet();
    EndEvnet _endEvent;

    private bool _interactable = true;

    void Start()
    {
        if(ObserveNotice)
        {
            Notice.instance.Observe(NoticeName.OnLoadingEnd, this);
        }
    }

    void OnDestroy()
    {
        if(ObserveNotice)
        {
            Notice.instance.Remove(NoticeName.OnLoadingEnd, this);
        }
    }

    void Update()
    {
        // The timeout path closes regardless of key input and leaves the flags as a normal close
        // would: interactable, with CanClose cleared.
        if(AutoDisable && _autoDisableTimer.RunTimer())
        {
            _interactable = true;
            CanClose = true;
            OnClose();
            CanClose = false;
        }

        // Closing by key is allowed only after the effect timer reports done.
        if (effectTimer.RunTimer())
        {
            CanClose = true;
        }
        if(CanClose && _interactable && Input.anyKeyDown)
        {
            OnClose();
            CanClose = false;
        }
    }

    void OnClose()
    {
        upperMover.InitPosition();
        lowerMover.InitPosition();
        controller.Hide();
        if(_endEvent != null)
            _endEvent();
    }

    public void SetEndEvent(EndEvnet e)
    {
        _endEvent = e;
    }

    public void OnCheckpointUpdate(int day)
    {
        SetText(day);
        effectTimer.StartTimer(effectTime);
        this.gameObject.SetActive(true);
        upperMover.InitPosition();
        lowerMover.InitPosition();
        controller.Show();
        // Blocks key closing until OnNotice receives OnLoadingEnd; within this class only that
        // notice or the auto-close path sets it back to true.
        _interactable = false;
        _autoDisableTimer.StartTimer(autoDisableTime);
    }

    public void Show()
    {
        effectTimer.StartTimer(effectTime);
        this.gameObject.SetActive(true);
        upperMover.InitPosition();
        lowerMover.InitPosition();
        controller.Show();
    }

    /// <summary>
    /// Writes, for example, "DAY3" for day 3 into every direct child of both movers that has a Text
    /// component.
    /// </summary>
    void SetText(int day)
    {
        foreach (Transform trans in upperMover.transform)
        {
            var text = trans.GetComponent<UnityEngine.UI.Text>();
            if(text != null)
            {
                text.text = "DAY" + day;
            }
        }
        foreach (Transform trans in lowerMover.transform)
        {
            var text = trans.GetComponent<UnityEngine.UI.Text>();
            if (text != null)
            {
                text.text = "DAY" + day;
            }
        }
    }

    public void OnNotice(string notice, params object[] param)
    {
        if(notice == NoticeName.OnLoadingEnd)
        {
            _interactable = true;
        }
    }
}
