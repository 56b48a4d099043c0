/*
 * Completes whenever no inventory window exists or it is disabled, and this can happen on the very
 * first check.
 */
using Inventory;

public class InventoryCloseTutorial : Tutorial
{
	public override void CheckIfHappening()
	{
		base.CheckIfHappening();
		InventoryUI currentWindow = InventoryUI.CurrentWindow;
		if (currentWindow == null || !currentWindow.IsEnabled)
		{
			this.CompleteTutorial();
		}
	}
}
