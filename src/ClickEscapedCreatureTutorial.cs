/*
 * Uses the first creature in the manager's list and its room. The creature's head and the room's
 * work root fill only arrow slots that are still empty, and the room's click area becomes the
 * first target canvas.
 */
using CommandWindow;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Points at the first creature's head and room, and completes when the command window opens as
/// Suppress.
/// </summary>
public class ClickEscapedCreatureTutorial : Tutorial
{
	public override void StartTutorial()
	{
		CreatureModel[] creatureList = CreatureManager.instance.GetCreatureList();
		// With no creature at all, the tutorial completes at once instead of starting.
		if (creatureList.Length <= 0)
		{
			Debug.LogError("Creature doesn't exist");
			this.CompleteTutorial();
			return;
		}
		this.creature = creatureList[0];
		this.isolate = this.creature.Unit.room;
		// A first slot already set in the inspector is kept, and only a null slot is filled.
		if (this.ArrowTargets.Length > 0 && this.ArrowTargets[0] == null)
		{
			this.ArrowTargets[0] = this.creature.GetAnimScript().head;
		}
		// The base start runs only when the creature has a room; otherwise the step stays
		// unstarted.
		if (this.isolate != null)
		{
			this.targetCanvas[0] = this.isolate.ClickIsolateArea;
			if (this.ArrowTargets.Length > 1 && this.ArrowTargets[1] == null)
			{
				this.ArrowTargets[1] = this.isolate.CurrentWorkRoot;
			}
			base.StartTutorial();
		}
	}

	public override void CheckIfHappening()
	{
		base.CheckIfHappening();
		// The creature stays null when StartTutorial returned early, so no window check is made
		// then.
		if (this.creature != null)
		{
			CommandWindow.CommandWindow currentWindow = CommandWindow.CommandWindow.CurrentWindow;
			if (currentWindow != null && currentWindow.IsEnabled && currentWindow.CurrentWindowType == CommandType.Suppress)
			{
				this.CompleteTutorial();
			}
		}
	}

	public override void CompleteTutorial()
	{
		if (this.isolate != null)
		{
			// Completion always sets the room's accepted click button to Middle.
			this.isolate.TargetClick = PointerEventData.InputButton.Middle;
		}
		base.CompleteTutorial();
	}

	private CreatureModel creature;

	private IsolateRoom isolate;
}
