/*
 * Maps text ids to localized strings through one shared instance. Init swaps in the caller's
 * dictionary and GetText resolves an id. The Append variants first join several id parts with "@"
 * into a single key.
 */
using System.Collections.Generic;
using System.Text;

public class LocalizeTextDataModel
{
    public const string Failed = "UNKNOWN";

    static LocalizeTextDataModel _instance;

    Dictionary<string, string> _list;

    bool _loaded;

    public LocalizeTextDataModel()
    {
        _list = new Dictionary<string, string>();
    }

    public static LocalizeTextDataModel instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LocalizeTextDataModel();
            }
            return _instance;
        }
    }

    public bool loaded
    {
        get { return _loaded; }
    }

    public void Init(Dictionary<string, string> data)
    {
        // Stores the passed dictionary itself, so later edits by the caller show up here.
        _list = data;
        _loaded = true;
    }

    public string GetText(string id)
    {
        // A null or empty id gives a single space rather than the Failed marker.
        if(id == string.Empty || id == null)
        {
            return " ";
        }
        string result;
        if (_list.TryGetValue(id, out result))
        {
            return result;
        }
        return Failed;
    }

    public string GetTextAppend(params string[] ids)
    {
        StringBuilder builder = new StringBuilder();
        // For example, ("Allocate", "ShieldDescTemp") becomes "Allocate@ShieldDescTemp", with no
        // separator after the last part.
        for (int i = 0; i < ids.Length; i++)
        {
            builder.Append(ids[i]);
            if (i < ids.Length - 1)
                builder.Append("@");
        }
        return GetText(builder.ToString());
    }

    public string GetTextAppendFailEmpty(params string[] ids)
    {
        string text = GetTextAppend(ids);
        // Any result equal to Failed becomes empty, including a stored text that is exactly
        // UNKNOWN.
        if (text.Equals(Failed))
        {
            return string.Empty;
        }
        return text;
    }
}
