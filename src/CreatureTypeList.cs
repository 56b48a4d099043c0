/*
 * Holds the abnormality types in one shared, lazily created instance, keyed by id. Init replaces
 * the whole table; an unknown id gives null.
 */
using System.Collections.Generic;

public class CreatureTypeList
{
    static CreatureTypeList _instance;
    Dictionary<long, CreatureTypeInfo> _dic = new Dictionary<long, CreatureTypeInfo>();

    CreatureTypeList()
    {
    }

    public static CreatureTypeList instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CreatureTypeList();
            }
            return _instance;
        }
    }

    public void Init(CreatureTypeInfo[] list)
    {
        _dic = new Dictionary<long, CreatureTypeInfo>();
        foreach (CreatureTypeInfo info in list)
        {
            // Ids must be unique, since Dictionary.Add throws on a repeated id.
            _dic.Add(info.id, info);
        }
    }

    public CreatureTypeInfo GetData(long id)
    {
        CreatureTypeInfo info;
        if (_dic.TryGetValue(id, out info))
        {
            return info;
        }
        return null;
    }

    public List<CreatureTypeInfo> GetList()
    {
        return new List<CreatureTypeInfo>(_dic.Values);
    }
}
