/*
 * Waits for a HorrorDamage notice, then lets Timer seconds of unscaled time pass before
 * completing. The subscription made in StartTutorial is dropped on completion or on disable.
 */
using System;
using UnityEngine;

public class EncounterCreatureTutorial : Tutorial, IObserver
{
	public override void StartTutorial()
	{
		Notice.instance.Observe(NoticeName.HorrorDamage, this);
		base.StartTutorial();
	}

	private void OnDisable()
	{
		Notice.instance.Remove(NoticeName.HorrorDamage, this);
	}

	public override void CompleteTutorial()
	{
		Notice.instance.Remove(NoticeName.HorrorDamage, this);
		base.CompleteTutorial();
	}

	public void OnNotice(string notice, params object[] param)
	{
		if (notice == NoticeName.HorrorDamage)
		{
			// This only sets the flag; the countdown happens in CheckIfHappening.
			this.encountered = true;
		}
	}

	public override void CheckIfHappening()
	{
		base.CheckIfHappening();
		if (this.encountered)
		{
			this.Timer -= Time.unscaledDeltaTime;
			if (this.Timer < 0f)
			{
				this.CompleteTutorial();
			}
		}
	}

	private bool encountered;

	public float Timer = 1f;
}
