/*
 * Forwards animation events raised on this object to callbacks that other code registers. Each
 * event holds a single callback, and each setter replaces the previous one. Damage and attack-end
 * events are dropped when the damage callback's target is a WorkerModel whose unit's skeleton data
 * contains an "Attack1" animation. The other events pass straight through whenever a callback is
 * set.
 */
using UnityEngine;

public class AnimatorEventHandler : MonoBehaviour
{
    public delegate void EventDelegate();
    EventDelegate _giveDamageEvent;
    EventDelegate _attackEndEvent;
    public delegate void AnimEventDelegate(int i);
    AnimEventDelegate _animEvent;
    EventDelegate _suicideEvent;

    public void SetDamageEvent(EventDelegate e)
    {
        _giveDamageEvent = e;
    }
    public void SetAttackEndEvent(EventDelegate e)
    {
        _attackEndEvent = e;
    }
    public void SetAnimEvent(AnimEventDelegate e)
    {
        _animEvent = e;
    }
    public void SetSuicideEvent(EventDelegate e)
    {
        _suicideEvent = e;
    }

    public void Damage()
    {
        try
        {
            // Any exception thrown while inspecting the target is swallowed here, including one
            // from a null damage callback. The call then reaches the null-checked invoke below.
            if (this._giveDamageEvent.Target is WorkerModel && (this._giveDamageEvent.Target as WorkerModel).GetWorkerUnit().animChanger.state != null && (this._giveDamageEvent.Target as WorkerModel).GetWorkerUnit().animChanger.state.Data.skeletonData.FindAnimation("Attack1") != null)
                return;
        }
        catch (System.Exception)
        {
        }

        if (_giveDamageEvent != null)
            _giveDamageEvent();
    }
    public void AttackEnd()
    {
        // This check reads the damage callback, not the attack-end one, and is not wrapped in a
        // try. SetDamageEvent must therefore have been called before this event fires.
        if (this._giveDamageEvent.Target is WorkerModel && (this._giveDamageEvent.Target as WorkerModel).GetWorkerUnit().animChanger.state != null && (this._giveDamageEvent.Target as WorkerModel).GetWorkerUnit().animChanger.state.Data.skeletonData.FindAnimation("Attack1") != null)
            return;

        if (_attackEndEvent != null)
            _attackEndEvent();
    }
    public void OnAnimCalled(int i)
    {
        if (_animEvent != null)
            _animEvent(i);
    }
    public void Suicide()
    {
        if (_suicideEvent != null)
            _suicideEvent();
    }
}
