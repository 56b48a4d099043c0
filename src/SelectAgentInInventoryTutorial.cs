/*
 * Polls every frame through the base check and completes once the inventory window is enabled and
 * its agent controller holds a current agent; a missing or closed window keeps the step running.
 */
using Inventory;
using UnityEngine;

public class SelectAgentInInventoryTutorial : Tutorial
{
    public override void CheckIfHappening()
    {
        base.CheckIfHappening();
        InventoryUI window = InventoryUI.CurrentWindow;
        if (window != null && window.IsEnabled)
        {
            InventoryAgentController controller = window.AgentController;
            if (controller != null && controller.CurrentAgent != null)
            {
                CompleteTutorial();
            }
        }
    }
}
