/*
 * The energy each day asks for, in one shared, lazily created instance (callers spell it
 * instnace). A day past the last listed one asks as much as the last listed day.
 */
using System.Collections.Generic;

public class StageTypeInfo
{
    static StageTypeInfo _instance;
    SortedDictionary<int, float> _energyNeed = new SortedDictionary<int, float>();

    StageTypeInfo()
    {
    }

    public static StageTypeInfo instnace
    {
        get
        {
            if (_instance == null)
            {
                _instance = new StageTypeInfo();
            }
            return _instance;
        }
    }

    public void Init(Dictionary<int, float> energyNeed)
    {
        _energyNeed = new SortedDictionary<int, float>(energyNeed);
    }

    public float GetEnergyNeed(int day)
    {
        float need = 0f;
        bool found = false;
        // The entries run in ascending day order, so the last one at or below day wins; a day
        // before the first listed one takes the first.
        foreach (KeyValuePair<int, float> pair in _energyNeed)
        {
            if (found && pair.Key > day)
                break;
            need = pair.Value;
            found = true;
        }
        return need;
    }
}
