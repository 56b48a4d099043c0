/*
 * When the noon ordeal starts, it spawns one creature in each open department, up to five in
 * total. Each goes on a random node of a random active lift or department passage, starts hidden
 * and is given a falling height.
 */
using System.Collections.Generic;
using UnityEngine;

public class OutterGodNoonOrdeal : OutterGodOrdeal
{
	public OutterGodNoonOrdeal() : base()
	{
		_ordealName = "outtergod_noon";
		level = OrdealLevel.NOON;
		SetRiskLevel(RiskLevel.HE);
		SetColor();
	}

	public override void OnGameInit()
	{
		base.OnGameInit();
	}

	public override void OnOrdealStart()
	{
		base.OnOrdealStart();

		MakeOutterGod();
	}

	void MakeOutterGod()
	{
		int makeCount = 0;
		foreach (Sefira sefira in SefiraManager.instance.GetOpendSefiraList())
		{
			// makeCount can only reach 0–4 before this check, so at most five spawn; departments
			// without a matching passage add none.
			if (makeCount > 4)
			{
				break;
			}

			List<PassageObjectModel> availableList = new List<PassageObjectModel>();
			foreach (PassageObjectModel passage in sefira.passageList)
			{
				if (passage.isActivate)
				{
					if (passage.type == PassageType.LIFT || passage.type == PassageType.DEPARTMENT)
					{
						availableList.Add(passage);
					}
				}
			}

			if (availableList.Count > 0)
			{
				PassageObjectModel passage = availableList[Random.Range(0, availableList.Count)];
				MapNode[] nodes = passage.GetNodeList();
				MapNode node = nodes[Random.Range(0, nodes.Length)];
				OutterGodOrdealCreature noonObj = this.MakeOrdealCreature(level, node);
			
				// The spawned unit is hidden at once, and SetFallingPos receives the height of the
				// node's attached passage.
				noonObj.Unit.gameObject.SetActive(false);
				OutterGodNoon script = noonObj as OutterGodNoon;
				script.SetFallingPos(node.GetAttachedPassage().height);
				makeCount++;
			}
		}
		return;
	}
}
