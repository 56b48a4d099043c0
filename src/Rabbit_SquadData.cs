/*
 * Holds squad configuration: teams with summon nodes and groups, nodes to shut down, and teleport
 * entries. A lazily created singleton indexes the squads by id and by sefira.
 */
using System.Collections.Generic;

public class RabbitTeleportData
{
	public List<RabbitTeleportData.TNode> nodes = new List<RabbitTeleportData.TNode>();
	public class TNode
	{
		public string node;
		/// <summary>
		/// Direction defaults to OTHER when no direction is set.
		/// </summary>
		public UnitDirection dir = UnitDirection.OTHER;
	}
	public List<string> to = new List<string>();
}

public class RabbitTeamData
{
	public string summonNode;
	public string group;
}
public class RabbitSquadData
{
	public int id;
	public SefiraEnum sefira;
	public List<RabbitTeamData> teams = new List<RabbitTeamData>();
	public List<string> shutdownNodes = new List<string>();
	public List<RabbitTeleportData> teleports = new List<RabbitTeleportData>();
}
public class RabbitSquadDataList
{
	private static RabbitSquadDataList _instance;
	private Dictionary<int, RabbitSquadData> _dic;
	private Dictionary<SefiraEnum, RabbitSquadData> _dicSefira;
	private bool _loaded;

	public bool loaded { get { return _loaded; } }

	public static RabbitSquadDataList instance
	{
		get 
		{
			if(_instance == null)
			{
				_instance = new RabbitSquadDataList();
			}

			return _instance;
		}
	}
	
	/// <summary>
	/// This must run before either GetData overload, because until then the dictionaries are null
	/// and a lookup throws. The dictionaries are stored as given rather than copied.
	/// </summary>
	public void Init(Dictionary<int, RabbitSquadData> dic, Dictionary<SefiraEnum, RabbitSquadData> dicSefira)
	{
		_dic = dic;
		_dicSefira = dicSefira;
		_loaded = true;
	}

	/// <summary>
	/// Returns null instead of throwing when the id is absent, and the sefira overload behaves the
	/// same way.
	/// </summary>
	public RabbitSquadData GetData(int id)
	{
		RabbitSquadData data;
		if (_dic.TryGetValue(id, out data))
		{
			return data;
		}
		return null;
	}

	public RabbitSquadData GetData(SefiraEnum sefira)
	{
		RabbitSquadData data;
		if (_dicSefira.TryGetValue(sefira, out data))
		{
			return data;
		}
		return null;
	}
}
