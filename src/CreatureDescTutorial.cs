/*
 * Completes once the open creature info window shows its description panel; here the check runs
 * before the base CheckIfHappening rather than after it.
 */
using UnityEngine;

public class CreatureDescTutorial : Tutorial
{
	public override void CheckIfHappening()
	{
		CreatureInfoWindow currentWindow = CreatureInfoWindow.CurrentWindow;
		if (currentWindow != null && currentWindow.IsEnabled && currentWindow.DescriptionPanel.gameObject.activeInHierarchy)
		{
			this.CompleteTutorial();
		}
		base.CheckIfHappening();
	}
}
