/*
 * Builds the day's special events and adds the boss bird event from day 20 onward.
 */
using System.Collections.Generic;

public class EventGenInfo
{
	private const int _bossBirdAdditionDay = 20;

	public static List<EventBase> GenerateEvents(int day)
	{
		List<EventBase> list = new List<EventBase>();
		if (day >= 20)
		{
			list.Add(new BossBirdEvent());
		}
		return list;
	}
}
