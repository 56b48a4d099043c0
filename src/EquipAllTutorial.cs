/*
 * Completes once every agent has a weapon whose metadata id isn't 1 and armor whose metadata id
 * isn't 22.
 */
using System.Collections.Generic;

public class EquipAllTutorial : Tutorial
{
	public override void CheckIfHappening()
	{
		base.CheckIfHappening();
		List<AgentModel> list = new List<AgentModel>(AgentManager.instance.GetAgentList());
		// The flag starts true, so an empty agent list completes the tutorial. The first agent
		// that fails either check stops the scan.
		bool flag = true;
		using (List<AgentModel>.Enumerator enumerator = list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				AgentModel agentModel = enumerator.Current;
				if (agentModel.Equipment.weapon == null || agentModel.Equipment.weapon.metaInfo.id == 1)
				{
					flag = false;
					break;
				}
				if (agentModel.Equipment.armor == null || agentModel.Equipment.armor.metaInfo.id == 22)
				{
					flag = false;
					break;
				}
			}
		}
		if (flag)
		{
			this.CompleteTutorial();
		}
	}
}
