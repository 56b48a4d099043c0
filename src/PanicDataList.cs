/*
 * Lazily created singleton holding the panic entries. Init must run before any lookup, because the
 * list is null until then. Lookups by id or life style return the first match or null, and a
 * worker is mapped to a panic entry by its kind.
 */
using System;
using System.Collections.Generic;

public class PanicDataList
{
	public static PanicDataList instance
	{
		get
		{
			if (PanicDataList._instance == null)
			{
				PanicDataList._instance = new PanicDataList();
			}
			return PanicDataList._instance;
		}
	}

	private int count
	{
		get
		{
			return this.list.Count;
		}
	}

	public bool IsLoaded()
	{
		return this.isLoaded;
	}

	public void Init(PanicData[] ary)
	{
		this.list = new List<PanicData>(ary);
		this.isLoaded = true;
	}

	public PanicData GetPanicData(int id)
	{
		return this.list.Find((PanicData x) => x.PanicId == id);
	}

	public PanicData GetPanicData(string lifeStyle)
	{
		PanicData result = null;
		int num = this.count;
		for (int i = 0; i < num; i++)
		{
			if (this.list[i].PanicLifeStyle.Equals(lifeStyle))
			{
				result = this.list[i];
				break;
			}
		}
		return result;
	}

	public PanicData GetRandomPanicData(string lifeStyle)
	{
		List<PanicData> list = new List<PanicData>();
		int num = this.count;
		for (int i = 0; i < num; i++)
		{
			if (this.list[i].PanicLifeStyle.Equals(lifeStyle))
			{
				list.Add(this.list[i]);
			}
		}
		int count = list.Count;
		if (count == 0)
		{
			return null;
		}
		// Unity's integer Range excludes the upper bound, so each matching entry is equally
		// likely.
		int index = UnityEngine.Random.Range(0, count);
		return list[index];
	}

	public PanicData GetPanicData(WorkerModel model)
	{
		PanicData panicData = null;
		if (model is AgentModel)
		{
			// Agents always use the entry with id 1 and officers a random Officer entry; any other
			// worker gets null.
			panicData = this.GetPanicData(1);
		}
		else if (model is OfficerModel)
		{
			panicData = this.GetRandomPanicData("Officer");
		}
		return panicData;
	}

	private static PanicDataList _instance;

	private bool isLoaded;

	private List<PanicData> list;
}
