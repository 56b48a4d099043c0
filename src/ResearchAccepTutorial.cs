/*
 * Completes on the research-end notice, subscribing before the base start and unsubscribing on
 * completion or on disable.
 */
using System;

public class ResearchAccepTutorial : Tutorial, IObserver
{
	public override void StartTutorial()
	{
		Notice.instance.Observe(NoticeName.OnResearchEnd, this);
		base.StartTutorial();
	}

	private void OnDisable()
	{
		Notice.instance.Remove(NoticeName.OnResearchEnd, this);
	}

	public override void CompleteTutorial()
	{
		Notice.instance.Remove(NoticeName.OnResearchEnd, this);
		base.CompleteTutorial();
	}

	public void OnNotice(string notice, params object[] param)
	{
		if (notice == NoticeName.OnResearchEnd)
		{
			this.CompleteTutorial();
		}
	}
}
