/// <summary>
/// Relays four animator events, HideAgent, Effect, CleanEffect and MystEffect, to callbacks set
/// through their matching setters. Each relay checks for null first, so an event that fires before
/// registration is dropped. Calling a setter again replaces the stored callback.
/// </summary>
public class IronMaidenAnimEventHandler : AnimatorEventHandler {
	private EventDelegate _hideAgentEvent;
	private EventDelegate _makeEffectEvent;
	private EventDelegate _makeCleanEffectEvent;
	private EventDelegate _makeMystEffectEvent;

	public void SetHideAgentEvent(EventDelegate e) {
		_hideAgentEvent = e;
	}

	public void SetMakeEffectEvent(EventDelegate e) {
		_makeEffectEvent = e;
	}

	public void SetMakeCleanEffectEvent(EventDelegate e) {
		_makeCleanEffectEvent = e;
	}

	public void SetMystEffectEvent(EventDelegate e) {
		_makeMystEffectEvent = e;
	}

	public void HideAgent () {
		if (_hideAgentEvent != null)
			_hideAgentEvent ();
	}

	public void Effect() {
		if (_makeEffectEvent != null)
			_makeEffectEvent ();
	}

	public void CleanEffect() {
		if (_makeCleanEffectEvent != null)
			_makeCleanEffectEvent();
	}

	public void MystEffect() {
		if (_makeMystEffectEvent != null)
			_makeMystEffectEvent();
	}
}
