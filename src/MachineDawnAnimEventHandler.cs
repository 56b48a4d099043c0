/*
 * Extends AnimatorEventHandler with blood and finish events, each held as a single delegate that
 * its setter replaces.
 */
using UnityEngine;

public class MachineDawnAnimEventHandler : AnimatorEventHandler
{
    private EventDelegate _bloodEvent;
    private EventDelegate _finishEvent;

    public void SetBloodEvent(EventDelegate e)
    {
        _bloodEvent = e;
    }

    public void SetFinishEvent(EventDelegate e)
    {
        _finishEvent = e;
    }

    /// <summary>
    /// Invokes the registered delegate; with none set, the call does nothing.
    /// </summary>
    public void Blood()
    {
        if (_bloodEvent != null)
        {
            _bloodEvent.Invoke();
        }
    }

    /// <summary>
    /// Same as Blood for the finish delegate.
    /// </summary>
    public void Finish()
    {
        if (_finishEvent != null)
        {
            _finishEvent.Invoke();
        }
    }
}
