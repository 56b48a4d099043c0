/*
 * Completes on the result screen's next-day accept notice. It subscribes at start and unsubscribes
 * on completion or disable, so no handler stays registered.
 */
using System;

public class NextDayAcceptTutorial : Tutorial, IObserver
{
	public override void StartTutorial()
	{
		Notice.instance.Observe(NoticeName.OnClickNextDayAcceptInResult, this);
		base.StartTutorial();
	}

	public void OnNotice(string notice, params object[] param)
	{
		if (notice == NoticeName.OnClickNextDayAcceptInResult)
		{
			this.CompleteTutorial();
		}
	}

	private void OnDisable()
	{
		Notice.instance.Remove(NoticeName.OnClickNextDayAcceptInResult, this);
	}

	public override void CompleteTutorial()
	{
		Notice.instance.Remove(NoticeName.OnClickNextDayAcceptInResult, this);
		base.CompleteTutorial();
	}
}
