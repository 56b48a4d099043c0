/*
 * Holds the departments in a lazily created singleton, MALKUT to DAAT in enum order, each named by
 * SefiraName with its numeric code as index string. Lookups by enum or by name or index string
 * give null for a department that is not held (such as DUMMY).
 */
using System.Collections.Generic;

public class SefiraManager
{
    private static SefiraManager _instance;

    public static SefiraManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SefiraManager();
            }
            return _instance;
        }
    }

    private static readonly string[] indexStrings = { "1", "4", "3", "2", "5", "6", "7", "8", "9", "10", "11", "12" };

    public List<Sefira> sefiraList = new List<Sefira>();
    private Dictionary<SefiraEnum, Sefira> sefiraDic = new Dictionary<SefiraEnum, Sefira>();

    private SefiraManager()
    {
        for (SefiraEnum e = SefiraEnum.MALKUT; e <= SefiraEnum.DAAT; e++)
        {
            Sefira sefira = new Sefira(e, SefiraName.GetSefiraByEnum(e), indexStrings[(int)e]);
            sefiraList.Add(sefira);
            sefiraDic.Add(e, sefira);
        }
    }

    /// <summary>
    /// The number of departments held.
    /// </summary>
    public int sefiraIndexMax
    {
        get { return sefiraList.Count; }
    }

    public Sefira GetSefira(SefiraEnum sefira)
    {
        Sefira result;
        if (sefiraDic.TryGetValue(sefira, out result))
        {
            return result;
        }
        return null;
    }

    /// <summary>
    /// Accepts an internal name ("Malkut") or an index string ("1"), as SefiraName.GetSefiraEnum
    /// reads them.
    /// </summary>
    public Sefira GetSefira(string name)
    {
        return GetSefira(SefiraName.GetSefiraEnum(name));
    }

    public int GetSefiraOpenLevel(SefiraEnum sefira)
    {
        Sefira result = GetSefira(sefira);
        return result == null ? 0 : result.openLevel;
    }

    public bool IsOpened(SefiraEnum sefira)
    {
        return GetSefiraOpenLevel(sefira) > 0;
    }

    /// <summary>
    /// The departments whose open level is above zero, in list order.
    /// </summary>
    public Sefira[] GetOpendSefiraList()
    {
        List<Sefira> list = new List<Sefira>();
        foreach (Sefira sefira in sefiraList)
        {
            if (sefira.openLevel > 0)
            {
                list.Add(sefira);
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// The departments in use.
    /// </summary>
    public Sefira[] GetActivatedSefiras()
    {
        List<Sefira> list = new List<Sefira>();
        foreach (Sefira sefira in sefiraList)
        {
            if (sefira.activated)
            {
                list.Add(sefira);
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// One fixed step of every department's watch over its agents (Sefira.UpdateAgentEmpty).
    /// </summary>
    public void OnFixedUpdate()
    {
        foreach (Sefira sefira in sefiraList)
        {
            sefira.UpdateAgentEmpty();
        }
    }

    #region Creatures

    /// <summary>
    /// The creatures that are out of their rooms, or whose children are.
    /// </summary>
    public List<CreatureModel> GetEscapedCreatures()
    {
        List<CreatureModel> list = new List<CreatureModel>();
        foreach (CreatureModel creature in CreatureManager.instance.GetCreatureList())
        {
            bool childEscaped = false;
            foreach (ChildCreatureModel child in creature.GetAliveChilds())
            {
                childEscaped |= child.IsEscapedOnlyEscape();
            }
            if (creature.IsEscaped() || childEscaped)
            {
                list.Add(creature);
            }
        }
        return list;
    }

    /// <summary>
    /// True when every creature is contained.
    /// </summary>
    public bool CheckEscapedState()
    {
        return GetEscapedCreatures().Count == 0;
    }

    /// <summary>
    /// Opens the department one level further and puts a new creature in one of its free rooms.
    /// </summary>
    public void OpenSefiraWithCreature(SefiraEnum sefira)
    {
        PlayerModel.instance.OpenArea(sefira);
        CreatureManager.instance.AddGeneratedCreature(GetSefira(sefira));
    }

    #endregion

    /// <summary>
    /// How many of a department's officers live, as a level: 0 with none (or no officers), 1 with
    /// some, 2 with at least half, 3 with all.
    /// </summary>
    public int GetOfficerAliveLevel(SefiraEnum sefira)
    {
        Sefira department = GetSefira(sefira);
        if (department == null || department.officerList.Count == 0)
        {
            return 0;
        }
        int alive = department.officerList.FindAll(x => !x.IsDead()).Count;
        if (alive == department.officerList.Count)
        {
            return 3;
        }
        if (alive * 2 >= department.officerList.Count)
        {
            return 2;
        }
        return alive > 0 ? 1 : 0;
    }
}
