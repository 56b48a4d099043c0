/*
 * Holds a curve, a timer, a duration and two scale values for a transition, along with its
 * direction. StartTransition records the direction and starts TransitionTimer, and IsTrans reports
 * whether that timer is running.
 */
using UnityEngine;

[System.Serializable]
public class TransitionEffect
{
    public AnimationCurve TransitionCurve;

    public Timer TransitionTimer;

    public float TransitionTime = 0.2f;

    public float smallScale = 1f;
    public float bicScale = 1.1f;

    bool _isBigger;

    public bool IsTrans
    {
        get
        {
            return TransitionTimer.started;
        }
    }

    public bool IsBigger
    {
        get
        {
            return _isBigger;
        }
        private set
        {
            _isBigger = value;
        }
    }

    /// <summary>
    /// Sets the direction; the timer is started only when no transition is already running.
    /// </summary>
    public void StartTransition(bool isBigger)
    {
        IsBigger = isBigger;

        if(!IsTrans)
        TransitionTimer.StartTimer(TransitionTime);
    }

    public void Update()
    {

    }
}
