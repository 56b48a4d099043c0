/*
 * Builds a dictionary from the inspector-set key/value array, in Awake or on the first GetValue
 * call if that comes first, and answers lookups from it, returning null for an unknown key.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomProperty : MonoBehaviour
{
    [System.Serializable]
    public class Property
    {
        public string key;
        public string value;
    }
    public Property[] properties;

    Dictionary<string, string> _dic;

    void Awake()
    {
        if (_dic == null)
        {
            initDictionary();
        }
    }

    void initDictionary()
    {
        _dic = new Dictionary<string, string>();
        foreach (Property p in properties)
        {
            // Dictionary.Add throws on a duplicate or null key, so each key must appear once.
            _dic.Add(p.key, p.value);
        }
    }

    public string GetValue(string key)
    {
        if (_dic == null)
        {
            initDictionary();
        }
        string val = null;
        _dic.TryGetValue(key, out val);
        return val;
    }
}
