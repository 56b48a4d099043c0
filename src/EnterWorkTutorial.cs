/*
 * Completes Timer seconds of unscaled time after a work-start notice. Because Timer defaults to 0,
 * by default it completes on the first check after the notice.
 */
using System;
using UnityEngine;

public class EnterWorkTutorial : Tutorial, IObserver
{
	public void OnNotice(string notice, params object[] param)
	{
		if (notice == NoticeName.OnWorkStart)
		{
			this.entered = true;
		}
	}

	public override void CheckIfHappening()
	{
		base.CheckIfHappening();
		if (this.entered)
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
		base.StartTutorial();
		// The subscription is made after the base start, and it is removed on completion or on
		// disable.
		Notice.instance.Observe(NoticeName.OnWorkStart, this);
	}

	private void OnDisable()
	{
		Notice.instance.Remove(NoticeName.OnWorkStart, this);
	}

	public override void CompleteTutorial()
	{
		Notice.instance.Remove(NoticeName.OnWorkStart, this);
		base.CompleteTutorial();
	}

	public float Timer;

	private bool entered;
}
