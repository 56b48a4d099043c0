/*
 * Closes any enabled agent info window when the step starts, and completes once the inventory
 * window is open and enabled.
 */
using Inventory;

public class InventoryButtonTutorial : Tutorial
{
	public override void StartTutorial()
	{
		base.StartTutorial();
		AgentInfoWindow currentWindow = AgentInfoWindow.currentWindow;
		if (currentWindow != null && currentWindow.IsEnabled)
		{
			currentWindow.CloseWindow();
		}
	}

	public override void CheckIfHappening()
	{
		base.CheckIfHappening();
		InventoryUI currentWindow = InventoryUI.CurrentWindow;
		if (currentWindow != null && currentWindow.IsEnabled)
		{
			this.CompleteTutorial();
		}
	}
}
