/*
 * Receives animation events for PromiseAndFaith and forwards each to a delegate set beforehand.
 * Each setter replaces the stored delegate. Each event method checks for null first, so an event
 * firing before registration is dropped without error.
 */
using UnityEngine;

public class PromiseAndFaithAnimEventHandler : AnimatorEventHandler
{
	private AnimatorEventHandler.EventDelegate _reinforcementResultEvent;
	private AnimatorEventHandler.EventDelegate _exitEvent;
	private AnimatorEventHandler.AnimEventDelegate _soundEvent;
	private AnimatorEventHandler.EventDelegate _soundMarbleEvent;
	private AnimatorEventHandler.EventDelegate _soundDoingEvent;
	private AnimatorEventHandler.EventDelegate _soundResultEvent;
	private AnimatorEventHandler.EventDelegate _soundFailEvent;
	private AnimatorEventHandler.EventDelegate _soundSuccessEvent;

	public void SetReinforcementResultEvent(AnimatorEventHandler.EventDelegate e)
	{
		_reinforcementResultEvent = e;
	}

	public void SetExitEvent(AnimatorEventHandler.EventDelegate e)
	{
		_exitEvent = e;
	}
	public void SetSoundEvent(AnimatorEventHandler.AnimEventDelegate e)
	{
		_soundEvent = e;
	}
	public void Result()
    {
		if(_reinforcementResultEvent != null)
			_reinforcementResultEvent.Invoke();
    }

	public void ExitWork()
    {
		if(_exitEvent != null)
			_exitEvent.Invoke();
    }

	/// <summary>
	/// The raw index is passed through unchanged; the receiver decides which clip it means.
	/// </summary>
	public void Sound(int idx)
    {
		if (_soundEvent != null)
			_soundEvent.Invoke(idx);
    }
}
