/*
 * On start, places one unit in each open department: an active department or horizontal corridor
 * is picked at random, then a random node on it, and the base class makes the unit there.
 */
using System.Collections.Generic;

public class MachineDawnOrdeal : MachineOrdeal
{
	public MachineDawnOrdeal() {
		_ordealName = "machine_dawn";
		level = OrdealLevel.DAWN;
		SetRiskLevel(global::RiskLevel.TETH);
		OrdealColor = _color;
	}

	public override void OnGameInit()
	{
		base.OnGameInit();
	}

	public override void OnOrdealStart()
	{
		base.OnOrdealStart();
		foreach(Sefira sefira in SefiraManager.instance.GetOpendSefiraList()) {
			// select passages
			List<PassageObjectModel> cand = new List<PassageObjectModel>();
			foreach(PassageObjectModel passage in sefira.passageList) {
				if (passage.isActivate && (passage.type == PassageType.DEPARTMENT || passage.type == PassageType.HORIZONTAL)) cand.Add(passage);
			}
			// Departments without an active fitting corridor get no unit.
			if (cand.Count == 0) continue;
			PassageObjectModel selPassage = cand[UnityEngine.Random.Range(0, cand.Count)];
			// select node
			MapNode[] selNodeList = selPassage.GetNodeList();
			MapNode selNode = selNodeList[UnityEngine.Random.Range(0, selNodeList.Length)];
			MakeOrdealCreature(level, selNode);
		}
	}
}
