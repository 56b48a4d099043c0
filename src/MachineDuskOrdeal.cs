/*
 * Places up to four large units in random open departments, then each fixed step lets idle ones
 * order smaller units until fifteen are alive or pending. MakeOrdealCreature sorts each new unit
 * into one of two lists, and the spawning counter reserves units ordered but not yet made, so the
 * cap counts both.
 */
using System.Collections.Generic;
using UnityEngine;

public class MachineDuskOrdeal : MachineOrdeal
{
	private List<MachineOrdealCreature> spawns = new List<MachineOrdealCreature>();
	private List<MachineDusk> dusks = new List<MachineDusk>();
	private const int _spawnMax = 15;
	private const int _duskMax = 4;

	public MachineDuskOrdeal() {
		_ordealName = "machine_dusk";
		level = OrdealLevel.DUSK;
		SetRiskLevel(global::RiskLevel.WAW);
		OrdealColor = _color;
	}
	private int spawning;
	/// <summary>
	/// Live small units plus pending ones; spawnCount is the room left, e.g. 10 alive and 3 pending
	/// leaves 2.
	/// </summary>
	private int count { get { return this.spawns.Count + spawning; } }
	private int spawnCount { get { return _spawnMax - this.count; } }

	public override void OnOrdealStart()
	{
		base.OnOrdealStart();
		this.MakeDusks();
	}

	private void MakeDusks()
	{
		Sefira[] sefiraArray = PlayerModel.instance.GetOpenedAreaList();
		List<Sefira> availableSefira = new List<Sefira>(sefiraArray);

		// Each pass removes its pick, so no department gets two large units; with six open, four
		// are placed.
		int count = availableSefira.Count <= _duskMax ? availableSefira.Count : _duskMax;
		for (int i = 0; i < count; i++)
		{
			// spawn startpoint: random sefira, random passage
			Sefira sefira = availableSefira[UnityEngine.Random.Range(0, availableSefira.Count)];
			availableSefira.Remove(sefira);
			MapNode node = this.GetNode(sefira);
			if (node == null)
			{
				Debug.Log("error in making dusk");
				continue;
			}
			this.MakeOrdealCreature(OrdealLevel.DUSK, node);
		}
	}

	private MapNode GetNode(Sefira sefira)
	{
		PassageObjectModel passage = this.GetPassage(sefira);
		MapNode node = null;
		if (passage == null) Debug.Log("invalid sefira");
		else node = passage.centerNode;
		return node;
	}
	private PassageObjectModel GetPassage(Sefira sefira)
	{
		List<PassageObjectModel> allPassage = new List<PassageObjectModel>(sefira.passageList);
		List<PassageObjectModel> available = new List<PassageObjectModel>();
		PassageObjectModel selected = null;
		foreach (PassageObjectModel passage in allPassage)
		{
			// Only active corridors that are not vertical, RIST or department type and that have a
			// map object other than HUBSHORT qualify.
			if (!passage.isActivate)
				continue;
			if (passage.type == PassageType.VERTICAL)
				continue;
			if (passage.type == PassageType.RIST)
				continue;
			if (passage.type == PassageType.DEPARTMENT)
				continue;
			if (SefiraMapLayer.instance.GetPassageObject(passage) == null)
				continue;
			if (SefiraMapLayer.instance.GetPassageObject(passage).type == global::SpaceObjectType.HUBSHORT)
				continue;
			available.Add(passage);
		}

		if(available.Count <= 0)
		{
			Debug.Log("nopassage");
			return selected;
		}
		// random
		selected = available[UnityEngine.Random.Range(0, available.Count)];

		return selected;
	}

	public override void FixedUpdate()
	{
		base.FixedUpdate();
		// manage list
		List<MachineOrdealCreature> tmp_spawn = new List<MachineOrdealCreature>(this.spawns);
		List<MachineDusk> tmp_dusk = new List<MachineDusk>(this.dusks);
		List<MachineDusk> available = new List<MachineDusk>();
		// Iterating copies lets the real lists shrink during the loop.
		foreach(MachineOrdealCreature obj in tmp_spawn)
			if (obj.model.hp <= 0f) this.spawns.Remove(obj);

		foreach(MachineDusk obj in tmp_dusk)
		{ 
			if (obj.model.hp <= 0f)
			{
				this.dusks.Remove(obj);
			}
		}

		// get available dusk
		available = this.dusks.FindAll(x => x.IsAvailable);

		// 2. dusk spawn
		while (available.Count > 0)
		{
			// Stops at the cap even if idle large units remain; they are tried again on a later
			// step.
			if (this.count >= _spawnMax) return;
			// Each order is at most three, e.g. 2 slots left gives 2, and the counter reserves
			// them at once.
			int spawning = this.spawnCount <= 3 ? this.spawnCount : 3;
			this.spawning += spawning;
			MachineDusk randomDusk = available[UnityEngine.Random.Range(0, available.Count)];
			available.Remove(randomDusk);
			randomDusk.CreateStart(spawning);
		}
	}

	public override MachineOrdealCreature MakeOrdealCreature(OrdealLevel level, MapNode node)
	{
		MachineOrdealCreature croom = base.MakeOrdealCreature(level, node);
		MachineDusk c = croom as MachineDusk;
		if (c == null)
		{ 
			this.spawns.Add(croom);
			// Each small unit made frees one slot reserved when it was ordered.
			this.spawning--;
		}
		else this.dusks.Add(c);
		return croom;
	}
}
