/*
 * Keeps faction records in one shared, lazily created instance, keyed by their code string. Init
 * fills the dictionary once from a read-only collection and ignores later calls. GetFaction looks
 * a faction up by code, and GetFactionByName scans the values for a matching name.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using UnityEngine;

public class FactionTypeList
{
    static FactionTypeList _instance;
    private bool isLoaded;
    Dictionary<string, FactionTypeInfo> factions = new Dictionary<string, FactionTypeInfo>();

    /// <summary>
    /// Holds the code strings of the built-in factions, ready for use as keys with GetFaction.
    /// </summary>
    public class StandardFaction
    {
        public static string Default = "-1";
        public static string Worker = "0";
        public static string IdleCreature = "1";
        public static string PanicWorker = "2";
        public static string EscapedCreature = "3";
        public StandardFaction() { }
    }

    public FactionTypeList() { }

    public static FactionTypeList instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new FactionTypeList();
            }
            return _instance;
        }
    }

    public bool IsLoaded
    {
        get { return isLoaded; }
    }

    public void Init(ReadOnlyCollection<FactionTypeInfo> factions)
    {
        // The flag is set before filling, so a second Init does nothing even when it is given a
        // different collection.
        if (this.isLoaded) return;
        this.isLoaded = true;
        foreach (FactionTypeInfo info in factions)
        {
            // Codes must be unique, since Dictionary.Add throws on a repeated key.
            this.factions.Add(info.code, info);
        }
    }

    public  FactionTypeInfo GetFaction(string code)
    {
        FactionTypeInfo ret = null;
        // A missing code logs an error and yields null.
        if (!this.factions.TryGetValue(code, out ret))
        {
            Debug.LogError("Cannot find in dictionary " + code);
            return null;
        }
        return ret;
    }

    public FactionTypeInfo GetFactionByName(string factionName)
    {
        FactionTypeInfo ret = null;
        foreach (FactionTypeInfo info in factions.Values)
        {
            if (info.name == factionName)
            {
                ret = info;
                break;
            }
        }
        return ret;
    }
}
