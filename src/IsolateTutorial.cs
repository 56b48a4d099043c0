/*
 * Makes the first creature's room accept the configured click button, points the arrow at the
 * room's work root, and completes when the command window opens as Management. Completion sets the
 * room's click button back to Middle.
 */
using CommandWindow;
using UnityEngine;
using UnityEngine.EventSystems;

public class IsolateTutorial : Tutorial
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
		// Without a room, the base start never runs, and the tutorial is not completed either.
		if (this.isolate != null)
		{
			this.isolate.TargetClick = this.targetClick;
			this.targetCanvas[0] = this.isolate.ClickIsolateArea;
			if (this.ArrowTargets.Length > 0)
			{
				// Unlike the escaped-creature step, this overwrites the first arrow slot even if
				// it already holds a target.
				this.ArrowTargets[0] = this.isolate.CurrentWorkRoot;
			}
			base.StartTutorial();
		}
	}

	public override void CheckIfHappening()
	{
		base.CheckIfHappening();
		if (this.creature != null)
		{
			CommandWindow.CommandWindow currentWindow = CommandWindow.CommandWindow.CurrentWindow;
			if (currentWindow != null && currentWindow.IsEnabled && currentWindow.CurrentWindowType == CommandType.Management)
			{
				this.CompleteTutorial();
			}
		}
	}

	public override void CompleteTutorial()
	{
		if (this.isolate != null)
		{
			this.isolate.TargetClick = PointerEventData.InputButton.Middle;
		}
		base.CompleteTutorial();
	}

	public PointerEventData.InputButton targetClick;

	private CreatureModel creature;

	private IsolateRoom isolate;
}
