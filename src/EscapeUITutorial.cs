/*
 * Opens the tutorial escape window after the base start and closes it before the base completion.
 * The step completes on the first left-button release after blockTime seconds of unscaled time.
 */
using UnityEngine;

public class EscapeUITutorial : Tutorial
{
	public override void StartTutorial()
	{
		base.StartTutorial();
		EscapeUI.OpenWindow_Tutorial();
	}

	public override void CompleteTutorial()
	{
		EscapeUI.CloseWindow_Tutorial();
		base.CompleteTutorial();
	}

	public override void CheckIfHappening()
	{
		base.CheckIfHappening();
		if (this.blockTime > 0f)
		{
			this.blockTime -= Time.unscaledDeltaTime;
			return;
		}
		if (Input.GetMouseButtonUp(0))
		{
			this.CompleteTutorial();
		}
	}

	public float blockTime = 1f;
}
