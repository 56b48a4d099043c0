/*
 * Holds data for containment cells and for staff idle actions tied to map nodes. Each action keeps
 * a list of positions whose first entry is filled lazily from its node. The action list hands out
 * actions at random from a pool, and each one stays out of the pool until it is put back.
 */
using System.Collections.Generic;
using UnityEngine;

public class SefiraIsolate
{
	public string nodeId;
	public float x;
	public float y;
	public IsolatePos pos;
	public List<long> exclusiveID = new List<long>();
	public int index;
	public long creatureId;
	public bool isUsed;

	public bool isExclusive(long target)
    {
		foreach(long exc in exclusiveID)
        {
			if (target == exc) return true;
        }
		return false;
    }
}

public class SefiraIsolateException : System.Exception
{ 
	public string nodeId;
}

[System.Serializable]
public class OfficerSpecialAction
{
	public int id;
	public string nodeId;
	private MapNode excutedPos;
	public int animVal;
	public string animParam;
	public bool shouldMove = true;
	public List<PosData> posData = new List<PosData>();

	/// <summary>
	/// posData[0] is a placeholder with no facing direction, and GetNode fills in its position.
	/// </summary>
	public OfficerSpecialAction(int id, string nodeid, int animVal, string animParam)
    {
		this.id = id;
		this.nodeId = nodeid;
		this.animVal = animVal;
		this.animParam = animParam;
		PosData pos = new PosData();
		pos.dir = LOOKINGDIR.NOCARE;
		posData.Add(pos);
	}

	public MapNode GetNode()
    {
        if (excutedPos == null)
        {
			excutedPos = MapGraph.instance.GetNodeById(nodeId);
			posData[0].pos = excutedPos.GetPosition();
        }
		return excutedPos;
    }

	public PosData GetPos()
    {
        if (this.excutedPos == null) GetNode();
        if (shouldMove)
        {
			// Index 0 is never picked here, so with four entries the result is 1, 2 or 3.
			int rand = Random.Range(1, posData.Count);
			return posData[rand];
        }
        else
        {
			return posData[0];
        }
    }

	public class PosData
	{
		public Vector3 pos;
		public LOOKINGDIR dir;
	}
}

public class OfficerSpecialActionList
{
	private List<OfficerSpecialAction> _list = new List<OfficerSpecialAction>();
	public List<OfficerSpecialAction> currentAvaialbe = new List<OfficerSpecialAction>();
	public List<OfficerSpecialAction> list
    {
        get
        {
			return _list;
        }
    }
	public int sefira;

	public OfficerSpecialAction GetRandomAction()
    {
        // Only actions whose node is active can be picked, and the pick leaves the pool until
        // ResetAction or ResetActionAll returns it.
        if (currentAvaialbe.Count == 0) return null;
		List<OfficerSpecialAction> nonNullList = new List<OfficerSpecialAction>();
		foreach(OfficerSpecialAction action in currentAvaialbe)
        {
			if (action.GetNode().activate)
			{
				nonNullList.Add(action);
			}
		}
		if (nonNullList.Count == 0) return null;
		int rand = Random.Range(0, nonNullList.Count);
		OfficerSpecialAction _action = nonNullList[rand];
		currentAvaialbe.Remove(_action);
		return _action;
    }

	public void ResetActionAll()
    {
		// Copies _list so that later removals from the pool leave the full list intact.
		currentAvaialbe = new List<OfficerSpecialAction>(_list);
    }

	public void ResetAction(OfficerSpecialAction osa)
    {
		// There is no duplicate check, so adding an action already in the pool raises its odds of
		// being picked.
		currentAvaialbe.Add(osa);
    }

    public void AddList(OfficerSpecialAction osa)
    {
		_list.Add(osa);
		currentAvaialbe.Add(osa);
    }
}
