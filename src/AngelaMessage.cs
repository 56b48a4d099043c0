/*
 * Holds message texts grouped by state. AngelaMessageLib returns the first AngelaMessage whose
 * state matches. That message then hands out one of its AngelaMessageUnit entries, either by id or
 * at random.
 */
using System.Collections.Generic;
using UnityEngine;

public class AngelaMessageUnit
{
    public int id;
    public string desc;

    public AngelaMessageUnit()
    {

    }
}


public class AngelaMessage
{
    public AngelaMessageState state;
    public AngelaMessagePos pos;

    public List<AngelaMessageUnit> list;
    public string defaultFormat = string.Empty;

    public AngelaMessage(AngelaMessageState state, AngelaMessagePos pos, AngelaMessageUnit[] ary)
    {
        this.pos = pos;
        this.state = state;
        // The array's elements are copied into a new list, so later changes to the array itself do
        // not affect this message.
        list = new List<AngelaMessageUnit>(ary);
    }

    public virtual AngelaMessageUnit GetUnit(int id)
    {
        AngelaMessageUnit unit = null;
        foreach (AngelaMessageUnit elem in list)
        {
            if (elem.id == id)
            {
                unit = elem;
                break;
            }
        }
        if (unit == null)
        {
            Debug.Log(id + " not founded in " + state);
            // An unknown id falls back to the last unit. With an empty list the index is -1 and
            // the list indexer throws ArgumentOutOfRangeException.
            unit = list[list.Count - 1];
        }
        return unit;
    }
    public virtual AngelaMessageUnit GetUnit()
    {
        if (list.Count == 0)
        {
            // Logging does not stop execution, so with an empty list the index below is 0 and
            // list[0] throws.
            Debug.LogError("Error in AngelaMessage Getting");
        }
        // The int overload excludes the upper bound, so a Count of 3 gives 0, 1 or 2.
        int r = Random.Range(0, list.Count);
        return list[r];
    }

    public void PrintData()
    {
        Debug.Log(state);
        foreach (AngelaMessageUnit elem in list)
        {
            Debug.Log(elem.id + " " + elem.desc);
        }
        Debug.Log(string.Empty);
    }
}


public class AngelaMessageLib
{
    public List<AngelaMessage> list;

    public AngelaMessageLib(AngelaMessage[] ary)
    {
        this.list = new List<AngelaMessage>(ary);
    }

    public virtual AngelaMessage GetMessage(AngelaMessageState targetState)
    {
        AngelaMessage m = null;

        foreach (AngelaMessage msgitr in list)
        {
            if (msgitr.state == targetState)
            {
                m = msgitr;
                break;
            }
        }

        // This is null when no message has the state, and only the first message with a given
        // state is ever returned.
        return m;
    }
}
