/// <summary>
/// Completes once the result report's next-day-clicked object is active.
/// </summary>
public class NextDayTutorial : Tutorial
{
	public override void CheckIfHappening()
	{
		base.CheckIfHappening();
		if (ResultScreen.instance.report.nextDayClicked.activeInHierarchy)
		{
			this.CompleteTutorial();
		}
	}
}
