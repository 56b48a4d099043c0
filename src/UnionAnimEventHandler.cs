/*
 * Holds one summon callback and invokes it on Summon, doing nothing if none was set.
 */
using UnityEngine;

public class UnionAnimEventHandler : AnimatorEventHandler
{
    EventDelegate _summonEvent;

    public void SetSummonEvent(EventDelegate e)
    {
        _summonEvent = e;
    }

    public void Summon()
    {
        if(_summonEvent != null)
        {
            _summonEvent();
        }
    }
}
