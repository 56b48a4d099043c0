/*
 * Decides how a faction acts toward a unit. For a creature, Check first looks up its metadata ID
 * in the except table, and an entry found there wins. Otherwise Check reads the unit's faction
 * code from lib. Any exception while reading or looking up the code yields HOSTILE.
 */
using System.Collections.Generic;

public class FactionTypeInfo
{    
    public string code = string.Empty;
    public string name = string.Empty;
    public string type = string.Empty;

    public Dictionary<string, FactionActionType> lib = new Dictionary<string, FactionActionType>();

    public FactionTypeInfo.ExceptType except = new FactionTypeInfo.ExceptType();

    public class ExceptType
    {
        public Dictionary<string, FactionActionType> lib = new Dictionary<string, FactionActionType>();

        public bool CheckContains(string key, out FactionActionType type)
        {
            // TryGetValue overwrites this initial value, and the miss branch assigns HOSTILE
            // itself.
            var t = FactionActionType.HOSTILE;
            if (lib.TryGetValue(key, out t))
            {
                type = t;
                return true;
            }
            else
            {
                type = FactionActionType.HOSTILE;
                return false;
            }
        }
    }

    public FactionActionType Check(UnitModel unit)
    {
        FactionActionType type;
        if (unit is CreatureModel)
        {
            type = FactionActionType.HOSTILE;
            if(except.CheckContains((unit as CreatureModel).metadataId.ToString(),out type))
            {
                return type;
            }
        }
        var t = FactionActionType.HOSTILE;
        // A null faction or null code makes this block throw, and the catch turns that into
        // HOSTILE. On a miss, t holds the enum default that TryGetValue writes.
        try
        {
            if (!lib.TryGetValue(unit.GetFaction().code, out t))
            {
                return t;
            }
        }
        catch (System.Exception)
        {
            return FactionActionType.HOSTILE;
        }
        return t;
        
    }
}
