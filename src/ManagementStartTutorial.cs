/*
 * Completes on the start-game click notice. It subscribes before the base start and unsubscribes
 * on completion or when the component is disabled.
 */
using System;

public class ManagementStartTutorial : Tutorial, IObserver
{
	public override void StartTutorial()
	{
		Notice.instance.Observe(NoticeName.OnClickStartGame, this);
		base.StartTutorial();
	}

	public void OnNotice(string notice, params object[] param)
	{
		if (notice == NoticeName.OnClickStartGame)
		{
			this.CompleteTutorial();
		}
	}

	private void OnDisable()
	{
		Notice.instance.Remove(NoticeName.OnClickStartGame, this);
	}

	public override void CompleteTutorial()
	{
		Notice.instance.Remove(NoticeName.OnClickStartGame, this);
		base.CompleteTutorial();
	}
}
