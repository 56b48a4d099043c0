/*
 * Completes when an agent-panic-return notice arrives, calling UnselectAll on the unit mouse
 * manager first. The subscription runs from StartTutorial until completion or disable.
 */
using System;

public class PanicReturnTutorial : Tutorial, IObserver
{
	public override void StartTutorial()
	{
		Notice.instance.Observe(NoticeName.OnAgentPanicReturn, this);
		base.StartTutorial();
	}

	private void OnDisable()
	{
		Notice.instance.Remove(NoticeName.OnAgentPanicReturn, this);
	}

	public override void CompleteTutorial()
	{
		Notice.instance.Remove(NoticeName.OnAgentPanicReturn, this);
		base.CompleteTutorial();
	}

	public void OnNotice(string notice, params object[] param)
	{
		if (notice == NoticeName.OnAgentPanicReturn)
		{
			UnitMouseEventManager.instance.UnselectAll();
			this.CompleteTutorial();
		}
	}
}
