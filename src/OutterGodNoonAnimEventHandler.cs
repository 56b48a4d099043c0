/// <summary>
/// Stores delegates for casting and the down attack. Cast and DownAttack invoke them and do nothing
/// while they are unset; each setter replaces the earlier delegate instead of adding to it.
/// </summary>
public class OutterGodNoonAnimEventHandler : AnimatorEventHandler
{
	private AnimatorEventHandler.EventDelegate _castingEvent;

	private AnimatorEventHandler.EventDelegate _downAttackEvent;

	public void SetDownAttackEvent(AnimatorEventHandler.EventDelegate e)
	{
		_downAttackEvent = e;
	}

	public void SetCastingEvent(AnimatorEventHandler.EventDelegate e)
	{
		_castingEvent = e;
	}

	public void DownAttack()
	{
		if (_downAttackEvent != null)
		{
			_downAttackEvent();
		}
	}

	public void Cast()
	{
		if (_castingEvent != null)
		{
			_castingEvent();
		}
	}
}
