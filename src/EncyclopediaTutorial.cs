/*
 * Targets the name area of the first creature's room and completes when the creature info window's
 * enabled state matches isActive. With isActive true it waits for the window to open; with false
 * it waits for a window that exists but is disabled.
 */
using UnityEngine;

public class EncyclopediaTutorial : Tutorial
{
	public override void StartTutorial()
	{
		CreatureModel[] creatureList = CreatureManager.instance.GetCreatureList();
		if (creatureList.Length <= 0)
		{
			Debug.LogError("Creature doesn't exist");
			this.CompleteTutorial();
			return;
		}
		this.creature = creatureList[0];
		this.isolate = this.creature.Unit.room;
		// Targets are set only when the step waits for the window to open.
		if (this.isolate != null && this.isActive)
		{
			this.targetCanvas[0] = this.isolate.ClickNameArea;
			if (this.ArrowTargets.Length > 0 && this.ArrowTargets[0] == null)
			{
				this.ArrowTargets[0] = this.isolate.ClickNameArea.gameObject;
			}
		}
		base.StartTutorial();
	}

	public override void CheckIfHappening()
	{
		base.CheckIfHappening();
		if (this.creature != null)
		{
			CreatureInfoWindow currentWindow = CreatureInfoWindow.CurrentWindow;
			if (currentWindow != null && currentWindow.IsEnabled == this.isActive)
			{
				this.CompleteTutorial();
			}
		}
	}

	private CreatureModel creature;

	private IsolateRoom isolate;

	public bool isActive = true;
}
