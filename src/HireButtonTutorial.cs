/// <summary>
/// Completes once the current agent info window has a customizing window and that window is
/// enabled.
/// </summary>
public class HireButtonTutorial : Tutorial
{
	public override void CheckIfHappening()
	{
		base.CheckIfHappening();
		AgentInfoWindow currentWindow = AgentInfoWindow.currentWindow;
		if (currentWindow != null && currentWindow.customizingWindow != null && currentWindow.customizingWindow.IsEnabled)
		{
			this.CompleteTutorial();
		}
	}
}
