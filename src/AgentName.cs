/*
 * Keeps a single shared registry of agent names that runs two schemes side by side. In the list
 * scheme, AgentName objects are drawn from free lists (_notUsed and _creditNameNotUsed) and moved
 * into _used; ReturnName and OnInit put them back. In the type-info scheme, InitNameTypes loads
 * AgentNameTypeInfo records into lookup tables and id pools. A random draw removes an id from its
 * pool, and the pool is rebuilt only when it empties or OnInit runs. Init must run before the list
 * methods, and InitNameTypes before the pool methods. AgentName resolves its text through metaInfo
 * when present, otherwise through its own per-language dictionary.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class AgentName : ISerializablePlayData
{
	/// <summary>
	/// AddCreditNames raises this by creditName_id_added; the type-info constructor copies it from
	/// meta.nameId.
	/// </summary>
	public int id;
	/// <summary>
	/// Taken from AgentNameList's instId counter, so it differs for two objects built from the same
	/// type info even when their ids match.
	/// </summary>
	public int instanceId;
	/// <summary>
	/// Maps a language code to the name text; read only while metaInfo is null.
	/// </summary>
	public Dictionary<string, string> nameDic = new Dictionary<string, string>();
	public bool isUsed;
	public bool isCustom;
	public bool isCredit;
	public AgentNameTypeInfo metaInfo;
	/// <summary>
	/// Custom names are created with this false, so ReturnName leaves them out of the free lists.
	/// </summary>
	public bool canUse = true;

	/// <summary>
	/// Leaves metaInfo null, so GetName and GetSaveData fall back to nameDic.
	/// </summary>
	public AgentName(int id)
	{
		this.id = id;
		this.isUsed = false;
	}

	public AgentName(AgentNameTypeInfo meta, int instId)
	{
		id = meta.nameId;
		metaInfo = meta;
		instanceId = instId;
	}

	public void SetUseState(bool state)
	{
		canUse = state;
	}

	/// <summary>
	/// With no metaInfo, the current language is tried first, then "en". If both are missing, the
	/// result is null, not empty: the failed TryGetValue has already overwritten the initial empty
	/// string, and the "en" lookup throws and is only logged.
	/// </summary>
	public string GetName()
	{
		if (metaInfo != null)
		{
			return metaInfo.GetName();
		}

		string result = string.Empty;
		if (nameDic.TryGetValue(GlobalGameManager.instance.GetCurrentLanguage(), out result))
			return result;
		else
		{
			try
			{
				result = nameDic["en"];
			}
			catch (Exception ex)
			{
				Debug.LogError(ex);
			}
		}
		return result;
	}

	/// <summary>
	/// Always writes id and isCustom. For custom names it also writes one top-level entry per
	/// language code, which LoadData reads back under the same codes.
	/// </summary>
	public Dictionary<string, object> GetSaveData()
	{
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("id", id);
		dic.Add("isCustom", isCustom);

		if (isCustom)
		{
			// Names built by GetCustomNameByInfo keep their text in metaInfo.nameDic rather than
			// in nameDic, so metaInfo is preferred.
			Dictionary<string, string> source = metaInfo != null ? metaInfo.nameDic : nameDic;
			foreach (string langCode in source.Keys)
			{
				string langName = source[langCode];
				dic.Add(langCode, langName);
			}
		}

		return dic;
	}

	public void LoadData(Dictionary<string, object> dic)
	{
		GameUtil.TryGetValue<int>(dic, "id", ref id);
		GameUtil.TryGetValue<bool>(dic, "isCustom", ref isCustom);

		// The rebuilt metaInfo gets a fresh nameId from the shared credit counter rather than the
		// saved id, so id and metaInfo.nameId can differ after loading.
		if (isCustom)
		{
			metaInfo = new AgentNameTypeInfo();
			metaInfo.nameId = AgentNameList.instance.GetCreditIndex();

			List<string> langList = SupportedLanguage.GetSupprotedList();
			for (int i = 0; i < langList.Count; i++)
			{
				string langName = string.Empty;
				GameUtil.TryGetValue<string>(dic, langList[i], ref langName);
				metaInfo.nameDic.Add(langList[i], langName);
			}
		}
	}

	public override string ToString()
	{
		return id + " " + isUsed + " " + canUse;
	}
}

public class AgentNameList : ISerializablePlayData
{
	/// <summary>
	/// AddCreditNames adds this to each credit name's id; for example, id 5 becomes 10005.
	/// </summary>
	public const int creditName_id_added = 10000;
	public const int customName_id_added = 20000;

	private static AgentNameList _instance;
	/// <summary>
	/// Created on first access and kept for the rest of the run.
	/// </summary>
	public static AgentNameList instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AgentNameList();
			}

			return _instance;
		}
	}

	private bool _isLoaded;
	public bool isLoaded
	{
		get { return _isLoaded; }
	}

	/// <summary>
	/// _list holds every registered name. A free name sits in _creditNameNotUsed or _notUsed,
	/// chosen by its isCredit flag, and a taken name sits in _used.
	/// </summary>
	private List<AgentName> _list;
	private List<AgentName> _creditNameNotUsed;
	private List<AgentName> _notUsed;
	private List<AgentName> _used;

	public int currentMax
	{
		get { return _list.Count; }
	}

	/// <summary>
	/// instId numbers every AgentName built here; creditIndex supplies ids for custom names made
	/// from text.
	/// </summary>
	private int instId;
	private int creditIndex;

	private List<AgentNameTypeInfo> _defaultNameList = new List<AgentNameTypeInfo>();
	private List<AgentNameTypeInfo> _creditNameList = new List<AgentNameTypeInfo>();
	/// <summary>
	/// Indexes every default and credit type info by nameId, including unique credit names, so
	/// GetNameByInfo can still fetch those by id.
	/// </summary>
	private Dictionary<int, AgentNameTypeInfo> _allTypeInfo = new Dictionary<int, AgentNameTypeInfo>();
	/// <summary>
	/// Unlike _allTypeInfo, this leaves out unique credit names, so GetRandomInfo never returns
	/// one.
	/// </summary>
	private List<AgentNameTypeInfo> _allTypeInfo_list = new List<AgentNameTypeInfo>();
	private Dictionary<int, UniqueCreditAgentInfo> _uniqueCreditNameInfo = new Dictionary<int, UniqueCreditAgentInfo>();
	private Dictionary<string, int> _uniqueCreditSearchTable = new Dictionary<string, int>();
	/// <summary>
	/// Hold the nameIds not yet drawn; draws and ExtractFromPool remove from them.
	/// </summary>
	private List<int> _defaultInfoPool = new List<int>();
	private List<int> _creditInfoPool = new List<int>();

	/// <summary>
	/// Chance, checked per draw, of taking a credit name instead of a default one.
	/// </summary>
	private float creditAgentNameProb = 0.1f;

	/// <summary>
	/// _list and _notUsed are separate lists that start with the same elements from ary; removing
	/// an element from one leaves the other as it was.
	/// </summary>
	public void Init(AgentName[] ary)
	{
		_list = new List<AgentName>(ary);
		_notUsed = new List<AgentName>(ary);
		_used = new List<AgentName>();
		_creditNameNotUsed = new List<AgentName>();
		_isLoaded = true;
	}

	/// <summary>
	/// Mutates the caller's objects. Needs Init first, because the lists are created there.
	/// </summary>
	public void AddCreditNames(List<AgentName> nameList)
	{
		foreach (AgentName name in nameList)
		{
			name.isCredit = true;
			name.id += creditName_id_added;
			_creditNameNotUsed.Add(name);
			_list.Add(name);
		}
	}

	/// <summary>
	/// Rebuilds all tables from scratch. A credit entry whose nameId matches a unique entry's
	/// creditIndex is kept out of the credit pool and the random list, but stays in _allTypeInfo. A
	/// nameId that repeats across both arrays makes Dictionary.Add throw.
	/// </summary>
	public void InitNameTypes(AgentNameTypeInfo[] defaultName,
		AgentNameTypeInfo[] creditName,
		UniqueCreditAgentInfo[] uniqueCreditAgent)
	{
		_defaultNameList.Clear();
		_creditNameList.Clear();
		_allTypeInfo.Clear();
		_allTypeInfo_list.Clear();
		_uniqueCreditNameInfo.Clear();
		_uniqueCreditSearchTable.Clear();

		// Marked before anything is stored, so that ExtractFromPool later sends these ids to the
		// credit pool.
		for (int i = 0; i < creditName.Length; i++)
		{
			creditName[i].SetAsCreditName();
		}

		for (int i = 0; i < uniqueCreditAgent.Length; i++)
		{
			_uniqueCreditNameInfo.Add(uniqueCreditAgent[i].creditIndex, uniqueCreditAgent[i]);
		}

		_defaultNameList.AddRange(defaultName);
		for (int i = 0; i < creditName.Length; i++)
		{
			if (_uniqueCreditNameInfo.ContainsKey(creditName[i].nameId) == false)
			{
				_creditNameList.Add(creditName[i]);
			}
		}

		for (int i = 0; i < defaultName.Length; i++)
		{
			_allTypeInfo.Add(defaultName[i].nameId, defaultName[i]);
			_allTypeInfo_list.Add(defaultName[i]);
		}

		for (int i = 0; i < creditName.Length; i++)
		{
			_allTypeInfo.Add(creditName[i].nameId, creditName[i]);
			if (_uniqueCreditNameInfo.ContainsKey(creditName[i].nameId) == false)
			{
				_allTypeInfo_list.Add(creditName[i]);
			}
		}

		InitializeDefaultPool();
		InitializeCreditPool();

		// Every language text of each unique name maps to its key, and the first key to claim a
		// text keeps it. A key with no type info throws KeyNotFoundException, which the empty
		// catch swallows, skipping that entry.
		foreach (KeyValuePair<int, UniqueCreditAgentInfo> pair in _uniqueCreditNameInfo)
		{
			try
			{
				AgentNameTypeInfo kind = _allTypeInfo[pair.Key];
				foreach (KeyValuePair<string, string> name in kind.nameDic)
				{
					if (_uniqueCreditSearchTable.ContainsKey(name.Value) == false)
					{
						_uniqueCreditSearchTable.Add(name.Value, pair.Key);
					}
				}
			}
			catch (Exception)
			{
			}
		}
	}

	private void InitializeDefaultPool()
	{
		InitializePool(_defaultInfoPool, _defaultNameList);
	}

	private void InitializeCreditPool()
	{
		InitializePool(_creditInfoPool, _creditNameList);
	}

	private void InitializePool(List<int> targetPool, List<AgentNameTypeInfo> data)
	{
		targetPool.Clear();
		int c = data.Count;
		for (int i = 0; i < c; i++)
		{
			targetPool.Add(data[i].nameId);
		}
	}

	/// <summary>
	/// The switch's default branch returns 1, which may not be a stored id; a failed lookup is
	/// logged and answered with an unpooled random pick.
	/// </summary>
	public AgentNameTypeInfo GetRandomInfoFromPool(AgentNameType type)
	{
		int rndNameId = GetRandomInfoIdFromPool(type);
		try
		{
			return _allTypeInfo[rndNameId];
		}
		catch (KeyNotFoundException e)
		{
			Debug.LogError(rndNameId + Environment.NewLine + e);
		}
		return GetRandomInfo();
	}

	public AgentNameTypeInfo GetRandomInfo()
	{

		// Random.Range with int arguments excludes the upper bound, so the index stays in range
		// for a non-empty list.
		return _allTypeInfo_list[UnityEngine.Random.Range(0, _allTypeInfo_list.Count)];
	}

	/// <summary>
	/// Post-increment: the first call returns 0, and the next returns 1.
	/// </summary>
	public int GetCreditIndex()
	{
		return creditIndex++;
	}

	/// <summary>
	/// An empty pool is refilled from its source list before the draw. For example, after all five
	/// default ids are drawn, the next call rebuilds all five.
	/// </summary>
	private int GetRandomInfoIdFromPool(AgentNameType type)
	{
		List<int> targetPool = null;
		switch (type)
		{
			case AgentNameType.DEFAULT:
				targetPool = _defaultInfoPool;
				if (targetPool.Count == 0)
				{
					InitializeDefaultPool();
				}
				break;
			case AgentNameType.CREDIT:
				targetPool = _creditInfoPool;
				if (targetPool.Count == 0)
				{
					InitializeCreditPool();
				}
				break;
			default:
				return 1;
		}

		int rndNameIdx = targetPool[UnityEngine.Random.Range(0, targetPool.Count)];
		// Removing the drawn id keeps it from being drawn again until the pool is rebuilt.
		targetPool.Remove(rndNameIdx);
		return rndNameIdx;
	}

	/// <summary>
	/// The new id is the list size plus one; for example, 300 registered names give id 301. Every
	/// language gets the same text.
	/// </summary>
	public AgentName GetCustomName(string name)
	{
		AgentName newName = new AgentName(_list.Count + 1);
		List<string> langList = SupportedLanguage.GetSupprotedList();

		for (int i = 0; i < langList.Count; i++)
		{
			newName.nameDic.Add(langList[i], name);
		}

		newName.isUsed = true;
		newName.canUse = false;
		_list.Add(newName);
		_used.Add(newName);
		newName.isCustom = true;
		return newName;
	}

	/// <summary>
	/// The name is returned without being added to any list. Passing -1 takes the next value of the
	/// same counter that GetCreditIndex uses.
	/// </summary>
	public AgentName GetCustomNameByInfo(string name, int nameId = -1)
	{
		int targetId;
		if (nameId == -1)
			targetId = creditIndex++;
		else
			targetId = nameId;

		AgentNameTypeInfo metaInfo = new AgentNameTypeInfo();
		metaInfo.nameId = targetId;

		AgentName agentName = new AgentName(targetId);
		agentName.instanceId = instId++;
		List<string> langList = SupportedLanguage.GetSupprotedList();

		for (int i = 0; i < langList.Count; i++)
		{
			metaInfo.nameDic.Add(langList[i], name);
		}
		metaInfo.SetAsCreditName();
		agentName.metaInfo = metaInfo;

		return agentName;
	}

	/// <summary>
	/// A known id is also removed from its pool, so random draws will not repeat it before a
	/// refill. An unknown id is logged and replaced by a random name.
	/// </summary>
	public AgentName GetNameByInfo(int id)
	{
		AgentName newName = null;

		AgentNameTypeInfo typeInfo = null;
		if (!_allTypeInfo.TryGetValue(id, out typeInfo))
		{
			Debug.LogError("Failed to Search : " + id);
			newName = GetRandomNameByInfo();
		}
		else
		{
			newName = new AgentName(typeInfo, instId++);
			ExtractFromPool(newName);
		}

		return newName;
	}

	/// <summary>
	/// Draws through the pools, so the chosen id is used up just as in GetNameByInfo.
	/// </summary>
	public AgentName GetRandomNameByInfo()
	{
		AgentNameTypeInfo info = null;
		AgentNameType kind = AgentNameType.DEFAULT;
		if (UnityEngine.Random.value <= creditAgentNameProb)
		{
			kind = AgentNameType.CREDIT;
		}
		info = GetRandomInfoFromPool(kind);

		AgentName newName = new AgentName(info.nameId);
		newName.metaInfo = info;
		newName.instanceId = instId++;

		return newName;
	}

	/// <summary>
	/// Also consumes the drawn id from its pool, and uses &lt; where GetRandomNameByInfo uses
	/// &lt;=.
	/// </summary>
	public AgentName GetFakeNameByInfo()
	{
		AgentNameType kind = AgentNameType.DEFAULT;
		if (UnityEngine.Random.value < creditAgentNameProb)
		{
			kind = AgentNameType.CREDIT;
		}

		AgentNameTypeInfo info = GetRandomInfoFromPool(kind);
		AgentName newName = new AgentName(info, instId++);
		return newName;
	}

	/// <summary>
	/// Needs a non-null metaInfo; names built from a plain id have none.
	/// </summary>
	public void ExtractFromPool(AgentName name)
	{
		if (name.metaInfo.IsCreditName())
			_creditInfoPool.Remove(name.metaInfo.nameId);
		else
			_defaultInfoPool.Remove(name.metaInfo.nameId);
	}

	/// <summary>
	/// Linear search of _list, returning the first match or null.
	/// </summary>
	public AgentName GetCustomName(int id)
	{
		AgentName name = null;
		foreach (AgentName item in _list)
		{
			if (item.id == id)
			{
				name = item;
				break;
			}
		}

		return name;
	}

	/// <summary>
	/// Same as GetCustomName(string), except the caller supplies the id and duplicates are not
	/// checked.
	/// </summary>
	public AgentName SetCustomName(string name, int id)
	{
		AgentName newName = new AgentName(id);
		List<string> langList = SupportedLanguage.GetSupprotedList();

		for (int i = 0; i < langList.Count; i++)
		{
			newName.nameDic.Add(langList[i], name);
		}

		newName.isUsed = true;
		newName.canUse = false;
		_list.Add(newName);
		_used.Add(newName);
		newName.isCustom = true;
		return newName;
	}

	public AgentName GetName(int id)
	{
		return GetNameByInfo(id);
	}

	/// <summary>
	/// Chooses the same way GetNotUsedName does but leaves every list untouched; SetFakeAsRealUsed
	/// commits the choice. When _notUsed is empty it returns _list[0], whatever credit names
	/// remain.
	/// </summary>
	public AgentName GetNotUsedNameAsFake()
	{
		AgentName name = null;

		if (!_isLoaded)
		{
			Debug.LogError("Error in AgentName Loading");
			return null;
		}

		if (_notUsed.Count == 0)
		{
			Debug.LogError("Not available Agent Name");
			return _list[0];
		}

		int rnd = 0;
		if (UnityEngine.Random.value <= creditAgentNameProb &&
			_creditNameNotUsed.Count > 0)
		{
			rnd = UnityEngine.Random.Range(0, _creditNameNotUsed.Count);
			name = _creditNameNotUsed[rnd];
		}
		else
		{
			rnd = UnityEngine.Random.Range(0, _notUsed.Count);
			name = _notUsed[rnd];
		}

		return name;
	}

	public void SetFakeAsRealUsed(AgentName name)
	{
		name.isUsed = true;
		_used.Add(name);
		if (name.isCredit)
		{
			_creditNameNotUsed.Remove(name);
		}
		else
		{
			_notUsed.Remove(name);
		}
	}

	public AgentName GetNotUsedName()
	{
		AgentName name = null;

		if (!_isLoaded)
		{
			Debug.LogError("Error in AgentName Loading");
			return null;
		}

		if (_notUsed.Count == 0)
		{
			Debug.LogError("Not available Agent Name");
			return _list[0];
		}

		int rnd = 0;
		if (UnityEngine.Random.value <= creditAgentNameProb &&
			_creditNameNotUsed.Count > 0)
		{
			rnd = UnityEngine.Random.Range(0, _creditNameNotUsed.Count);
			name = _creditNameNotUsed[rnd];
			_creditNameNotUsed.Remove(name);
			_used.Add(name);
			name.isUsed = true;
		}
		else
		{
			rnd = UnityEngine.Random.Range(0, _notUsed.Count);
			name = _notUsed[rnd];
			_notUsed.Remove(name);
			_used.Add(name);
			name.isUsed = true;
		}

		return name;
	}

	/// <summary>
	/// Compares texts in the current language, so a match depends on the active language.
	/// </summary>
	public AgentName GetUsedName(string name)
	{
		AgentName foundName = null;
		foreach (AgentName item in _used)
		{
			if (item.GetName() == name)
			{
				foundName = item;
				break;
			}
		}

		return foundName;
	}

	public Dictionary<string, object> GetSaveData()
	{
		Dictionary<string, object> dic = new Dictionary<string, object>();

		return dic;
	}

	public void LoadData(Dictionary<string, object> dic)
	{
	}

	public void AddCustomName(Dictionary<string, object> dic)
	{
		// LoadData overwrites the -1 when the data holds an id.
		AgentName name = new AgentName(-1);
		name.LoadData(dic);
		_list.Add(name);
		_used.Add(name);
	}

	/// <summary>
	/// Leaves _used empty. Every registered name, custom ones included, becomes unused, usable and
	/// free again, and then both id pools are rebuilt.
	/// </summary>
	public void OnInit()
	{
		foreach (AgentName item in _list)
		{
			if (_used.Contains(item))
			{
				_used.Remove(item);
			}
			_used.Clear();
			item.isUsed = false;
			item.canUse = true;
			PutBackInFreePool(item);
		}

		InitializeDefaultPool();
		InitializeCreditPool();
	}

	/// <summary>
	/// Puts a name back in the free list it is drawn from: a credit name in _creditNameNotUsed,
	/// any other in _notUsed, once.
	/// </summary>
	private void PutBackInFreePool(AgentName name)
	{
		if (name.isCredit)
		{
			if (!_creditNameNotUsed.Contains(name))
			{
				_creditNameNotUsed.Add(name);
			}
		}
		else if (!_notUsed.Contains(name))
		{
			_notUsed.Add(name);
		}
	}

	/// <summary>
	/// Finds the first name with this id. Names with canUse false stay in _used, though their
	/// isUsed is still cleared.
	/// </summary>
	public void ReturnName(long id)
	{
		AgentName name = null;
		foreach (AgentName item in _list)
		{
			if (item.id == id)
			{
				name = item;
				break;
			}
		}
		if (name.canUse)
		{
			if (_used.Contains(name))
			{
				_used.Remove(name);
			}

			PutBackInFreePool(name);
		}
		name.isUsed = false;
	}

	/// <summary>
	/// Logs the entries six per line, because cnt &gt; 5 first holds after the sixth append.
	/// </summary>
	public void Print()
	{
		StringBuilder sb = new StringBuilder();
		int cnt = 0;
		foreach (KeyValuePair<int, AgentNameTypeInfo> pair in _allTypeInfo)
		{
			sb.AppendFormat("{0}:{1} ", pair.Value.nameId, pair.Value.GetName());
			++cnt;
			if (cnt > 5)
			{
				cnt = 0;
				sb.Append(Environment.NewLine);
			}
		}

		Debug.Log(sb.ToString());
		sb.Length = 0;
		cnt = 0;

		foreach (AgentNameTypeInfo item in _allTypeInfo_list)
		{
			sb.AppendFormat("{0}:{1} ", item.nameId, item.GetName());
			++cnt;
			if (cnt > 5)
			{
				cnt = 0;
				sb.Append(Environment.NewLine);
			}
		}

		Debug.Log(sb.ToString());
	}

	/// <summary>
	/// Example: 9999 gives true, while 10000, the first credit offset, gives false.
	/// </summary>
	public static bool CheckCustomForOldSave(long id)
	{
		return (id >= 304 && id < creditName_id_added);
	}

	/// <summary>
	/// Exact match against any language's text of a unique credit name.
	/// </summary>
	public bool IsUniqueName(string name)
	{
		bool isSearched = false;
		isSearched = _uniqueCreditSearchTable.ContainsKey(name);
		return isSearched;
	}

	/// <summary>
	/// Returns null when the text belongs to no unique credit name.
	/// </summary>
	public UniqueCreditAgentInfo GetUniqueCreditInfo(string name)
	{
		int rkey = 0;
		UniqueCreditAgentInfo tmp = null;
		if (_uniqueCreditSearchTable.TryGetValue(name, out rkey))
		{
			tmp = _uniqueCreditNameInfo[rkey];
		}

		return tmp;
	}
}
