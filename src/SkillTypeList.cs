/*
 * Skill types sit in one shared list that is searched linearly by id or by name. The first match
 * is returned, and null when none match. Init replaces the list with a copy of the array, and
 * GetList hands back a fresh array. Each skill maps its id to an RwbpType through the rwbpType
 * property.
 */
using System.Collections.Generic;

public class SkillTypeInfo
{
    public const long Nutrition = 1L;
    public const long Cleanliness = 2L;
    public const long Consensus = 3L;
    public const long Amusements = 4L;
    public const long Violence = 5L;

    public string name;
    public string calledName;
    public long id;

    public SkillTypeInfo()
    {
        this.name = string.Empty;
        this.calledName = string.Empty;
        this.id = 0L;
    }

    public RwbpType rwbpType
    {
        get
        {
            // Ids 1 to 4 map to the enum value of the same number, because id - 1 + 1 equals id,
            // so id 3 gives (RwbpType)3. Id 7 gives W. Every other id, Violence (5) included,
            // gives N.
            if (this.id >= Nutrition && this.id <= Amusements)
            {
                return (RwbpType)(int)(this.id - Nutrition + 1L);
            }
            else if (this.id == 7L)
            {
                return RwbpType.W;
            }
            return RwbpType.N;
        }
    }
}

public class SkillTypeList
{
    static SkillTypeList _instance;
    List<SkillTypeInfo> _list;

    bool _loaded;

    SkillTypeList()
    {
        _list = new List<SkillTypeInfo>();
    }

    public static SkillTypeList instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SkillTypeList();
            }
            return _instance;
        }
    }

    public bool loaded
    {
        get { return _loaded; }
    }

    public void Init(SkillTypeInfo[] list)
    {
        // Copies the array, so later changes to it do not reach the list.
        _list = new List<SkillTypeInfo>(list);
        _loaded = true;
    }

    public SkillTypeInfo[] GetList()
    {
        return _list.ToArray();
    }

    public SkillTypeInfo GetData(long id)
    {
        foreach (SkillTypeInfo data in _list)
        {
            if (data.id == id) return data;
        }
        return null;
    }

    public SkillTypeInfo GetDataByName(string name)
    {
        foreach (SkillTypeInfo data in _list)
        {
            if (data.name == name) return data;
        }
        return null;
    }

    public SkillTypeInfo GetNextSkill(SkillTypeInfo typeInfo)
    {
        SkillTypeInfo next = null;
        return next;
    }

}
