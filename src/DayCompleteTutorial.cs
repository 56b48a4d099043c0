/*
 * Gives the first agent 20 experience each in hp, mental and work when the step starts, then
 * completes once the result screen's controller is active.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal class DayCompleteTutorial : Tutorial
{
	public override void StartTutorial()
	{
		List<AgentModel> list = AgentManager.instance.GetAgentList().ToList<AgentModel>();
		// Each start adds the bonus again, and with no agents nothing is added.
		if (list.Count > 0)
		{
			AgentModel agentModel = list[0];
			agentModel.primaryStatExp.hp += 20f;
			agentModel.primaryStatExp.mental += 20f;
			agentModel.primaryStatExp.work += 20f;
		}
		base.StartTutorial();
	}

	public override void CheckIfHappening()
	{
		base.CheckIfHappening();
		if (ResultScreen.instance.controller.gameObject.activeInHierarchy)
		{
			this.CompleteTutorial();
		}
	}
}
