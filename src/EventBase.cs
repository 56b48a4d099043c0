/// <summary>
/// Base class for special events. isStarted blocks IsStartable, and EventEnd clears it and tells
/// SpecialEventManager that the event has finished.
/// </summary>
public class EventBase
{
	public enum EventType
	{
		NONE,
		BOSS_BIRD
	}

	public bool isStarted;

	protected EventType _type;

	public EventType type => _type;

	public virtual bool IsStartable()
	{
		if (isStarted)
		{
			return false;
		}
		return true;
	}

	public virtual void OnGameInit()
	{
	}

	public virtual void OnDestroy()
	{
	}

	public virtual void OnEventStart()
	{
	}

	public virtual void EventEnd()
	{
		// Clearing the flag first lets the event start again.
		isStarted = false;
		SpecialEventManager.instance.OnEventEnd(this);
	}

	public virtual void FixedUpdate()
	{
	}
}
