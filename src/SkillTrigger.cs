/*
 * Base trigger that subclasses override to decide whether a checked event activates a skill, and
 * the base version never activates. Counting state lives in maxCount and currentCount.
 * OnSkillActivated resets it through Init when clearOnActivated is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillTrigger
{
	public class CalledEvent
	{
		public CreatureEventCallTime eventTime;

		public string eventName = string.Empty;

		public int calledCount;

		public CalledEvent()
		{
		}
	}

	public class ClearEvent
	{
		public bool hasEvent;

		public CreatureEventCallTime eventTime;

		public bool clear = true;

		public string eventName = string.Empty;

		public ClearEvent()
		{
		}
	}

	public int index;

	public bool check;

	/// <summary>
	/// UseSkillTrigger reads zero as "the first matching check activates at once".
	/// </summary>
	public int maxCount;

	public int currentCount;

	public bool clearOnActivated = true;

	public bool clearOnFalse;

	public List<CalledEvent> calledEvent = new List<CalledEvent>();

	public List<CalledEvent> commonClearEvent = new List<CalledEvent>();

	public ClearEvent _ClearOnActivated = new ClearEvent();

	public ClearEvent _ClearOnFalse = new ClearEvent();

	public virtual bool isActivated(object checkedTarget)
	{
		return false;
	}

	public virtual void Init()
	{
	}

	public virtual void OnSkillActivated()
	{
		if (clearOnActivated)
		{
			Init();
		}
	}
}
