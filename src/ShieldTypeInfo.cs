/*
 * Shield types are stored in one shared instance as a list plus an id dictionary, and Init clears
 * and refills both together. Each shield builds its description from the localized text table and
 * its icon path from a fixed sprite folder.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

public class ShieldTypeInfo
{
    public int id;
    public int maxHp;
    public int defense;
    public float movement;
    public string description_key = "ShieldDescTemp";
    public string iconSrc = string.Empty;

    public ShieldTypeInfo() { }

    public string GetDescription()
    {
        // Looks up the key "Allocate@" plus description_key, which by default is
        // "Allocate@ShieldDescTemp".
        return LocalizeTextDataModel.instance.GetTextAppend("Allocate", description_key);
    }

    public string GetIconSrc()
    {
        // An empty iconSrc falls back to the generic Shield sprite. Otherwise a value such as "X"
        // gives "Sprites/UI/Icons/Weapon/X".
        if(iconSrc == string.Empty)
        {
            return "Sprites/UI/Icons/Weapon/Shield";
        }
        return "Sprites/UI/Icons/Weapon/" + iconSrc;
    }

}

public class ShieldTypeList
{
    static ShieldTypeList _instance;
    List<ShieldTypeInfo> _list;
    Dictionary<int, ShieldTypeInfo> _dic;

    bool _loaded;

    ShieldTypeList()
    {
        _list = new List<ShieldTypeInfo>();
        _dic = new Dictionary<int, ShieldTypeInfo>();
    }

    public static ShieldTypeList instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ShieldTypeList();
            }
            return _instance;
        }
    }

    public bool loaded
    {
        get { return _loaded; }
    }

    public void Init(ReadOnlyCollection<ShieldTypeInfo> list)
    {
        this._list.Clear();
        this._dic.Clear();
        foreach (ShieldTypeInfo data in list)
        {
            _list.Add(data);
            // Ids must be unique, since Dictionary.Add throws on a repeated id.
            _dic.Add(data.id, data);
        }
        _loaded = true;
    }

    public ReadOnlyCollection<ShieldTypeInfo> GetList()
    {
        // A read-only view over the live list, so a later Init shows through it.
        return _list.AsReadOnly();
    }

    public ShieldTypeInfo GetData(int id)
    {
        ShieldTypeInfo result;
        // An unknown id gives null.
        if (_dic.TryGetValue(id, out result))
        {
            return result;
        }
        return null;
    }

}
