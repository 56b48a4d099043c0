/*
 * Describes one random event type as serializable data: id, script name, type and rank strings,
 * typo color, localized text tables and the list of enable conditions. Each text getter looks up
 * the current game language and logs an error when it is missing. RandomEventBase reads this data
 * to build its Condition objects and typo messages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RandomEventInfo
{
    public long id;
    /// <summary>
    /// Localized text tables keyed by the string from currentLanguage.
    /// </summary>
    public Dictionary<string, string> typeLib = new Dictionary<string, string>();
    public Dictionary<string, string> nameLib = new Dictionary<string, string>();
    public Dictionary<string, string> descLib = new Dictionary<string, string>();
    public Dictionary<string, string> clearLib = new Dictionary<string, string>();
    public Dictionary<string, string> endTitleLib = new Dictionary<string, string>();
    public string script = "RandomEventBase";
    public string type = string.Empty;
    public string rank = string.Empty;
    /// <summary>
    /// When false, RandomEventBase.OnInit falls back to DefaultCondition and CheckCondition never
    /// enables the event by itself.
    /// </summary>
    public bool independentCondition;
    /// <summary>
    /// Passed unchanged to the event layer with every typo.
    /// </summary>
    public string color = "000000FF";   

    public List<ConditionInfo> conditions = new List<ConditionInfo>();

    /// <summary>
    /// Appends a Manual entry with no parameters; GetCondition maps it to MANUAL, which
    /// Condition.Check never passes.
    /// </summary>
    public void DefaultCondition()
    {
        var info = new ConditionInfo()
        {
            condition = "Manual",
            index = 0,
            parameters = new List<float>()
        };

        conditions.Add(info);
    }

    [Serializable]
    public class ConditionInfo
    {
        /// <summary>
        /// parameters feed Condition.Init in order. nested holds indexes into conditions that
        /// become prerequisites of this entry.
        /// </summary>
        public int index;
        public string condition;
        public bool isIterative;
        public List<float> parameters = new List<float>();
        public List<int> nested = new List<int>();        
    }

    public ConditionInfo GetConditionInfo(int index)
    {
        return conditions[index];
    }

    public string GetName()
    {
        string res = string.Empty;

        // When the key is missing, TryGetValue sets res to null, so callers get null rather than
        // the empty string it started as. The other text getters behave the same way.
        if(!nameLib.TryGetValue(currentLanguage, out res))
        {
            Debug.LogError("Cannot Get name::Language:"+ currentLanguage);
        }

        return res;
    }

    public string GetDesc()
    {
        string res = string.Empty;

        if (!descLib.TryGetValue(currentLanguage, out res))
        {
            Debug.LogError("Cannot Get desc::Language:" + currentLanguage);
        }

        return res;
    }

    public string GetClearMessage()
    {
        string res = string.Empty;

        if (!clearLib.TryGetValue(currentLanguage, out res))
        {
            Debug.LogError("Cannot Get desc::Language:" + currentLanguage);
        }

        return res;
    }

    public string GetTypeString()
    {
        string res = string.Empty;

        if(!typeLib.TryGetValue(currentLanguage, out res))
        {
            Debug.LogError("Cannot Get types::Language:" + currentLanguage);
        }

        return res;
    }

    public string GetEndTitle()
    {
        string res = string.Empty;

        if(!endTitleLib.TryGetValue(currentLanguage, out res))
        {
            Debug.LogError("Cannot Get types::Language:" + currentLanguage);
        }

        return res;
    }

    /// <summary>
    /// Reads the language from GlobalGameManager on every access, so a language change takes effect
    /// on the next lookup.
    /// </summary>
    public static string currentLanguage
    {
        get
        {
            return GlobalGameManager.instance.GetCurrentLanguage();
        }
    }
}
