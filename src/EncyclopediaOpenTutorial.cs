/*
 * Completes as soon as the assigned creature info controller reports that it is open.
 */
using UnityEngine;

public class EncyclopediaOpenTutorial : Tutorial
{
	public override void CheckIfHappening()
	{
		base.CheckIfHappening();
		if (this.targetArea.IsOpened())
		{
			this.CompleteTutorial();
		}
	}

	public CreatureInfoController targetArea;
}
