/*
 * A panel that vetoes some of the play-speed functions while a boss holds the stage
 * (IsFunctionEnabled: the veto of a function is on), and tells the player so: OnShow shows the
 * panel for showTime seconds of the inherited Timer, then OnClose hides it. Actions can be hung on
 * the player's tries of a function (AddAction; SetTimeMultiplyingAction for the speed buttons).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlaySpeedSettingBlockedUI : MonoBehaviour
{
    public float showTime = 3f;
    public Timer Timer = new Timer();

    private readonly Dictionary<PlaySpeedSettingBlockFunction, Action> _actions = new Dictionary<PlaySpeedSettingBlockFunction, Action>();

    protected virtual void Awake()
    {
        if (PlaySpeedSettingUI.instance != null)
        {
            PlaySpeedSettingUI.instance.AddBlockedUI(this);
        }
    }

    public void AddAction(PlaySpeedSettingBlockFunction function, Action action)
    {
        Action old;
        _actions[function] = _actions.TryGetValue(function, out old) ? old + action : action;
    }

    public void SetTimeMultiplyingAction(Action action)
    {
        AddAction(PlaySpeedSettingBlockFunction.SPEEDMULTIPLIER, action);
    }

    /// <summary>
    /// The player tried function (isOnCheck: the control only asks, as it does before a try):
    /// the actions hung on it run.
    /// </summary>
    public virtual void OnTryFunction(PlaySpeedSettingBlockFunction function, bool isOnCheck = false)
    {
        Action action;
        if (_actions.TryGetValue(function, out action))
        {
            action();
        }
    }

    public virtual bool IsFunctionEnabled(PlaySpeedSettingBlockFunction function)
    {
        return false;
    }

    /// <summary>
    /// Whether a vetoed try of function shows the panel.
    /// </summary>
    public virtual bool OnTryDisplay(PlaySpeedSettingBlockFunction function)
    {
        return false;
    }

    public virtual void OnShow()
    {
        Timer.StartTimer(showTime);
    }

    public virtual void OnClose()
    {
        Timer.StopTimer();
    }

    public virtual void Update()
    {
        if (Timer.started && Timer.RunTimer())
        {
            OnClose();
        }
    }
}
