/*
 * Completes once the customizing window's stat panel shows a positive bonus on the chosen stat.
 * The agent info window and the customizing window must both exist and be enabled, and the stat
 * panel must exist, or the check is skipped.
 */
using System.Collections.Generic;

public class HireReinforcementTutorial : Tutorial
{
	public override void CheckIfHappening()
	{
		base.CheckIfHappening();
		AgentInfoWindow currentWindow = AgentInfoWindow.currentWindow;
		if (currentWindow == null || !currentWindow.IsEnabled)
		{
			return;
		}
		Customizing.CustomizingWindow customizingWindow = currentWindow.customizingWindow;
		if (customizingWindow == null || !customizingWindow.IsEnabled)
		{
			return;
		}
		Customizing.StatUI statUI = customizingWindow.statUI;
		if (statUI == null)
		{
			return;
		}
		List<int> list = new List<int>();
		bool flag = false;
		// R, W, B or P checks that one stat, and any other targetStat value checks all four. For
		// example, with bonuses R 0 and W 2, targetStat R keeps waiting while W completes.
		switch (this.targetStat)
		{
		case RwbpType.R:
			list.Add(statUI.RStat.CurrentBonus);
			break;
		case RwbpType.W:
			list.Add(statUI.WStat.CurrentBonus);
			break;
		case RwbpType.B:
			list.Add(statUI.BStat.CurrentBonus);
			break;
		case RwbpType.P:
			list.Add(statUI.PStat.CurrentBonus);
			break;
		default:
			list.Add(statUI.RStat.CurrentBonus);
			list.Add(statUI.WStat.CurrentBonus);
			list.Add(statUI.BStat.CurrentBonus);
			list.Add(statUI.PStat.CurrentBonus);
			break;
		}
		foreach (int num in list)
		{
			if (num > 0)
			{
				flag = true;
			}
		}
		if (flag)
		{
			this.CompleteTutorial();
		}
	}

	public RwbpType targetStat = RwbpType.R;
}
