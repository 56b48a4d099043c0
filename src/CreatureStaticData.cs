/*
 * Holds a list of parameter records and finds one by its string key or its int index field, using
 * a linear scan that returns the first match, or null when nothing matches.
 */
using System.Collections.Generic;
using System;

public class CreatureStaticData
{
    public class ParameterData
    {
        public string key;
        public int index;
        public string desc;
    }

    public List<ParameterData> paramList = new List<ParameterData>();

    private int count
    {
        get
        {
            return this.paramList.Count;
        }
    }

    public ParameterData GetParam(string key)
    {
        ParameterData result = null;
        int count = this.count;
        for (int i = 0; i < count; i++)
        {
            ParameterData paramData = this.paramList[i];
            // First match wins, so a duplicate key later in the list is never returned.
            if (paramData.key.Equals(key))
            {
                result = paramData;
                break;
            }
        }
        return result;
    }

    public ParameterData GetParam(int index)
    {
        ParameterData result = null;
        int count = this.count;
        for (int i = 0; i < count; i++)
        {
            ParameterData paramData = this.paramList[i];
            // Compares the stored index field, not the list position: an entry with index 5 at
            // position 0 is found by GetParam(5).
            if (paramData.index.Equals(index))
            {
                result = paramData;
                break;
            }
        }
        return result;
    }
}
