/*
 * Shows the drag-object hint while the step is active and completes once the MALKUT sefira has
 * three or more agents.
 */
using UnityEngine;

public class DeployAgentTutorial : Tutorial
{
	public override void StartTutorial()
	{
		base.StartTutorial();
		TutorialManager.instance.DragObjectTutorialImage.SetActive(true);
	}

	public override void CompleteTutorial()
	{
		TutorialManager.instance.DragObjectTutorialImage.SetActive(false);
		base.CompleteTutorial();
	}

	public override void CheckIfHappening()
	{
		base.CheckIfHappening();
		// Agents already placed there count, so with three present at the start the step completes
		// on the first check.
		if (SefiraManager.instance.GetSefira(SefiraEnum.MALKUT).agentList.Count >= 3)
		{
			this.CompleteTutorial();
		}
	}
}
