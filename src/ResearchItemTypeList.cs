/*
 * Research upgrades are held in one shared instance that keeps each item twice: in a list for
 * ordered listing and in a dictionary for lookup by id. Init clears both and refills them
 * together, so the two stay in step. Each upgrade groups its effects into small data classes for
 * stat bonuses, department ability, promotion, special ability and bullet type. GetDataBySefira
 * resolves a sefira name through SefiraManager and filters the list on that sefira's index string.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

public class ResearchItemDesc
{
    public string name;
    public string shortDesc;
    public string desc;
    public string next;
}

public class ResearchUpgradeInfo
{
    public int cost;
    public ResearchUnitStatUpgrade agentStatBonus;
    public ResearchDepartability departAbility;
    public ResearchPromotionEasily promotionEasily;
    public ResearchSpecialAbility specialAbility;
    public ResearchBulletAbility bulletAility;
}

public class ResearchUnitStatUpgrade
{
    public int hp;
    public int mental;
    public float movement;
    public int regeneration;
    public float regenerationDelay;
    public int regenerationMental;
    public float regenerationMentalDelay;
    public int resistHorror;
    public int physicalDefense;
    public int mentalDefense;
    public float workSpeed;
    public float workEnergy;
    public float workProb;
}

public class ResearchDepartability
{
    public string sephira;
    public int level;
}

public class ResearchPromotionEasily
{
    /// <summary>
    /// Starts at 1.0 when the loaded data does not set it.
    /// </summary>
    public float value = 1.0f;
}

public class ResearchSpecialAbility
{
    public string name;
}

public class ResearchBulletAbility
{
    public GlobalBullet.GlobalBulletType bulletType;
}

public class ResearchItemTypeList
{
    static ResearchItemTypeList _instance;
    List<ResearchItemTypeInfo> _list;
    Dictionary<int, ResearchItemTypeInfo> _dic;

    bool _loaded;

    ResearchItemTypeList()
    {
        _list = new List<ResearchItemTypeInfo>();
        _dic = new Dictionary<int, ResearchItemTypeInfo>();
    }

    public static ResearchItemTypeList instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ResearchItemTypeList();
            }
            return _instance;
        }
    }

    public bool loaded
    {
        get { return _loaded; }
    }

    public void Init(ReadOnlyCollection<ResearchItemTypeInfo> list)
    {
        this._list.Clear();
        this._dic.Clear();
        foreach (ResearchItemTypeInfo data in list)
        {
            _list.Add(data);
            // Ids must be unique, since Dictionary.Add throws on a repeated id.
            _dic.Add(data.id, data);
        }
        _loaded = true;
    }

    public ReadOnlyCollection<ResearchItemTypeInfo> GetList()
    {
        // A read-only view of the live list, so a later Init shows through it.
        return _list.AsReadOnly();
    }

    public ResearchItemTypeInfo GetData(int id)
    {
        ResearchItemTypeInfo result;
        if (_dic.TryGetValue(id, out result))
        {
            return result;
        }
        return null;
    }

    public List<ResearchItemTypeInfo> GetDataBySefira(string sefira)
    {
        Sefira sephira = SefiraManager.instance.GetSefira(sefira);
        // An unknown sefira name gives null, while a known sefira with no items gives an empty
        // list.
        if (sephira == null)
        {
            return null;
        }
        List<ResearchItemTypeInfo> items = new List<ResearchItemTypeInfo>();
        foreach (ResearchItemTypeInfo info in this._list)
        {
            // An item matches when its sephira string equals the sefira's index string, not its
            // name.
            if(info.sephira == sephira.indexString)
            {
                items.Add(info);
            }
        }

        items.Sort(ResearchItemTypeInfo.CompareById);
        return items;
    }
}
