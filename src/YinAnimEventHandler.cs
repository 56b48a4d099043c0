/*
 * Holds the laser-attack and revival-end callbacks that YinAnim registers, and invokes each when
 * its animation event fires; an event with no callback is ignored.
 */
using UnityEngine;

public class YinAnimEventHandler : AnimatorEventHandler
{
    private EventDelegate _attackLaserEvent;
    private EventDelegate _endRevivalEvent;

    public void SetAttackEvent(EventDelegate e) { _attackLaserEvent = e; }
    public void SetEndRevivalEvent(EventDelegate e) { _endRevivalEvent = e; }

    /// <summary>
    /// 여의주 가리키기 레이저, 바닥 레이저 출력
    /// </summary>
    public void AttackLaser()
    {
        if(_attackLaserEvent != null) _attackLaserEvent.Invoke();
    }

    public void EndRevival()
    {
        if (_endRevivalEvent != null) _endRevivalEvent.Invoke();
    }
}
