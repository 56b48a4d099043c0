/*
 * Completes on the worker-reinforcement-accepted notice. It subscribes at start and removes the
 * subscription both on completion and when the component is disabled.
 */
using System;

public class ReinforceAcceptTutorial : Tutorial, IObserver
{
	public override void StartTutorial()
	{
		Notice.instance.Observe(NoticeName.OnWorkerReinforcementAccepted, this);
		base.StartTutorial();
	}

	private void OnDisable()
	{
		Notice.instance.Remove(NoticeName.OnWorkerReinforcementAccepted, this);
	}

	public override void CompleteTutorial()
	{
		Notice.instance.Remove(NoticeName.OnWorkerReinforcementAccepted, this);
		base.CompleteTutorial();
	}

	public void OnNotice(string notice, params object[] param)
	{
		if (notice == NoticeName.OnWorkerReinforcementAccepted)
		{
			this.CompleteTutorial();
		}
	}
}
