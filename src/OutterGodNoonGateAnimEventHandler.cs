/// <summary>
/// Falling invokes the delegate set by SetFallingEvent, which replaces any earlier one; while
/// unset, it does nothing.
/// </summary>
public class OutterGodNoonGateAnimEventHandler : AnimatorEventHandler
{
	private AnimatorEventHandler.EventDelegate _fallingEvent;

	public void SetFallingEvent(AnimatorEventHandler.EventDelegate e)
	{
		_fallingEvent = e;
	}

	public void Falling()
	{
		if (_fallingEvent != null)
		{
			_fallingEvent();
		}
	}
}
