/*
 * Receives the two animation events of a kill, blood first and then the explosion, and forwards
 * each to the callback YouMustHappyAnim registered; a callback that was never set is skipped.
 */
using UnityEngine;

public class YouMustHappyAnimEventHandler : AnimatorEventHandler
{
    private EventDelegate _bloodEffectEvent;
    private EventDelegate _deadEffectEvent;

    public void SetBloodEffectEvent(EventDelegate e) { _bloodEffectEvent = e; }
    public void SetDeadEffectEvent(EventDelegate e) { _deadEffectEvent = e; }

    /// <summary>
    /// 무언가 확인했을 때 나오는 피 이펙트
    /// </summary>
    public void Effect()
    {
        if (_bloodEffectEvent != null) _bloodEffectEvent.Invoke();
    }

    /// <summary>
    /// 이펙트 나온 후 시간이 지났을 때 나오는 터지는 이펙트
    /// </summary>
    public void Dead()
    {
        if (_deadEffectEvent != null) _deadEffectEvent.Invoke();
    }
}
