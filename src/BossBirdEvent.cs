/*
 * Spawns the gate and the three eggs as event creatures through SpecialEventManager, registers
 * each with this event, and keeps each in its own field. The gate goes into a random opened area.
 * The eggs go on nodes that the caller picks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BossBirdEvent : EventBase
{
	private const long gateWayID = 1000350L;

	private const long bigObjectID = 1000351L;

	private const long smallObjectID = 1000352L;

	private const long longObjectID = 1000353L;

	private EventCreatureModel gateWay;

	private EventCreatureModel bigEgg;

	private EventCreatureModel longEgg;

	private EventCreatureModel smallEgg;

	public BossBirdEvent()
	{
		_type = EventBase.EventType.BOSS_BIRD;
	}

	public EventCreatureModel MakeGate()
	{
		Sefira[] openedAreaList = PlayerModel.instance.GetOpenedAreaList();
		Sefira obj = openedAreaList[UnityEngine.Random.Range(0, openedAreaList.Length)];
		MapNode[] nodeList = obj.sefiraPassage.GetNodeList();
		List<MapNode> list = new List<MapNode>(nodeList);
		// Sorting by X and taking index Count/2 puts the gate mid-passage: five nodes give index
		// 2, and four nodes also give index 2.
		list.Sort(MapNode.CompareByX);
		MapNode node = list[list.Count / 2];
		gateWay = SpecialEventManager.instance.AddCreature(1000350L, node, this);
		return gateWay;
	}

	public EventCreatureModel MakeBigEgg(MapNode node)
	{
		bigEgg = SpecialEventManager.instance.AddCreature(1000351L, node, this);
		return bigEgg;
	}

	public EventCreatureModel MakeSmallEgg(MapNode node)
	{
		smallEgg = SpecialEventManager.instance.AddCreature(1000352L, node, this);
		return smallEgg;
	}

	public EventCreatureModel MakeLongEgg(MapNode node)
	{
		longEgg = SpecialEventManager.instance.AddCreature(1000353L, node, this);
		return longEgg;
	}
}
