/*
 * Points the first arrow at the status UI of the first panicking agent it finds, then starts the
 * step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommandWindow;
using UnityEngine;

public class ClickPanickedAgentTutorial : Tutorial
{
	public override void StartTutorial()
	{
		List<AgentModel> list = AgentManager.instance.GetAgentList().ToList<AgentModel>();
		// With no agents the tutorial completes at once. With agents but none panicking, it still
		// starts, and the arrow target is left as it was.
		if (list.Count <= 0)
		{
			Debug.LogError("agent doesn't exist");
			this.CompleteTutorial();
			return;
		}
		using (List<AgentModel>.Enumerator enumerator = list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				AgentModel agentModel = enumerator.Current;
				// Only the first panicking agent in list order is used, because the loop stops
				// there.
				if (agentModel.IsPanic())
				{
					if (this.ArrowTargets.Length > 0)
					{
						this.ArrowTargets[0] = agentModel.GetUnit().bufUI.gameObject;
					}
					break;
				}
			}
		}
		base.StartTutorial();
	}

	public override void CheckIfHappening()
	{
		base.CheckIfHappening();
		CommandWindow.CommandWindow currentWindow = CommandWindow.CommandWindow.CurrentWindow;
		// Completes when the command window opens as Suppress, whichever agent was clicked.
		if (currentWindow != null && currentWindow.IsEnabled && currentWindow.CurrentWindowType == CommandType.Suppress)
		{
			this.CompleteTutorial();
		}
	}
}
