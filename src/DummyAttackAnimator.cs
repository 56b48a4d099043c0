/*
 * Simulates an attack animation with a timer: PlayAttackAnimation starts the timer for the stored
 * duration and keeps the callback, OnFixedUpdate must then be called every fixed step, and the
 * callback runs whenever timer.RunTimer() returns true; EndAttack stops the timer.
 */
using UnityEngine;

public class DummyAttackAnimator
{
    public delegate void Callback();

    private Callback _animationEndCallback;
    private Timer timer = new Timer();
    private float _attackDuration = 4.0f;

    public DummyAttackAnimator()
    {
    }

    /// <summary>
    /// The int duration is widened to float; until this is called the 4.0 default applies.
    /// </summary>
    public void SetAttackDuraction(int duration)
    {
        _attackDuration = duration;
    }

    public void PlayAttackAnimation(Callback animationEndCallback)
    {
        timer.StartTimer(_attackDuration);
        _animationEndCallback = animationEndCallback;
    }

    public void OnFixedUpdate()
    {
        if(timer.RunTimer())
        {
            EndAttackCycle();
        }
    }

    public void EndAttack()
    {
        this.timer.StopTimer();
    }
    
    private void EndAttackCycle()
    {
        if(_animationEndCallback != null)
        {
            _animationEndCallback();
        }
    }
}
