/*
 * Completes when the agent shown in the open inventory window holds equipment of the configured
 * type. A weapon counts only if its metadata id isn't 1, and armor only if its id isn't 22.
 */
using Inventory;
using UnityEngine;

public class EquipTutorial : Tutorial
{
	public override void CheckIfHappening()
	{
		base.CheckIfHappening();
		InventoryUI currentWindow = InventoryUI.CurrentWindow;
		// If the window, its controller or the current agent is missing or disabled, this check is
		// simply skipped.
		if (!(currentWindow != null) || !currentWindow.IsEnabled)
		{
			return;
		}
		InventoryAgentController agentController = currentWindow.AgentController;
		if (agentController == null)
		{
			return;
		}
		AgentModel currentAgent = agentController.CurrentAgent;
		if (currentAgent != null)
		{
			bool flag = false;
			switch (this.type)
			{
			case EquipmentTypeInfo.EquipmentType.WEAPON:
				if (currentAgent.Equipment.weapon != null && currentAgent.Equipment.weapon.metaInfo.id != 1)
				{
					flag = true;
				}
				break;
			case EquipmentTypeInfo.EquipmentType.ARMOR:
				if (currentAgent.Equipment.armor != null && currentAgent.Equipment.armor.metaInfo.id != 22)
				{
					flag = true;
				}
				break;
			// Types other than WEAPON and ARMOR fall back to the weapon test.
			default:
				if (currentAgent.Equipment.weapon != null && currentAgent.Equipment.weapon.metaInfo.id != 1)
				{
					flag = true;
				}
				break;
			}
			if (flag)
			{
				this.CompleteTutorial();
			}
		}
	}

	public EquipmentTypeInfo.EquipmentType type;
}
