/*
 * Points at the room counter control of the first creature. After the tutorial-creature-arrived
 * notice, it waits Timer seconds of unscaled time and then completes. The notice subscription is
 * removed both on completion and on disable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CreatureEscapeTutorial : Tutorial, IObserver
{
	public override void CheckIfHappening()
	{
		base.CheckIfHappening();
		if (this.arrived)
		{
			this.Timer -= Time.unscaledDeltaTime;
			if (this.Timer < 0f)
			{
				this.CompleteTutorial();
			}
		}
	}

	public override void StartTutorial()
	{
		// The subscription is made before the creature check, so the early CompleteTutorial below
		// also unregisters it.
		Notice.instance.Observe(NoticeName.OnTutorialCreatureArrived, this);
		CreatureModel[] creatureList = CreatureManager.instance.GetCreatureList();
		if (creatureList.Length <= 0)
		{
			Debug.LogError("Creature doesn't exist");
			this.CompleteTutorial();
			return;
		}
		CreatureModel creatureModel = creatureList[0];
		IsolateRoom isolateRoom = creatureModel.Unit.room;
		if (isolateRoom != null)
		{
			// When the creature has no room, the arrow target keeps its previous value.
			this.ArrowTargets[0] = isolateRoom.CounterActiveControl.gameObject;
		}
		base.StartTutorial();
	}

	public void OnNotice(string notice, params object[] param)
	{
		if (notice == NoticeName.OnTutorialCreatureArrived)
		{
			this.arrived = true;
		}
	}

	private void OnDisable()
	{
		Notice.instance.Remove(NoticeName.OnTutorialCreatureArrived, this);
	}

	public override void CompleteTutorial()
	{
		Notice.instance.Remove(NoticeName.OnTutorialCreatureArrived, this);
		base.CompleteTutorial();
	}

	private bool arrived;

	public float Timer = 1f;
}
