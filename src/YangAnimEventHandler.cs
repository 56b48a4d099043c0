/*
 * Forwards the revival-end animation event to the callback YangAnim registered, and does nothing
 * when none is set.
 */
using UnityEngine;

public class YangAnimEventHandler : AnimatorEventHandler
{
    private EventDelegate _endRevivalEvent;

    public void SetEndRevivalEvent(EventDelegate e) { _endRevivalEvent = e; }

    public void EndRevival()
    {
        if(_endRevivalEvent != null) _endRevivalEvent.Invoke();
    }
}
