/*
 * Keeps advisor messages grouped by an int key in a lazily created singleton and picks one by
 * message type. Init replaces the whole table and marks it loaded. Within a type's list, the first
 * two entries serve the non-robot case and the next two the robot case, with a fallback when the
 * list is too short.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Conversation
{
    private static Conversation _instance;

    private bool _isLoaded = false;
    public bool isLoaded
    {
        get
        {
            return _isLoaded;
        }
    }

    public Dictionary<int, List<SefiraMessage>> _dic;

    /// <summary>
    /// Private so the static instance property is the only way in; the constructor also records
    /// itself as the instance.
    /// </summary>
    private Conversation()
    {
        _instance = this;
        _dic = new Dictionary<int, List<SefiraMessage>>();
    }

    public static Conversation instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Conversation();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Replaces the table wholesale; the lookups below need it set, since a missing key throws
    /// KeyNotFoundException from the dictionary.
    /// </summary>
    public void Init(Dictionary<int, List<SefiraMessage>> dic)
    {
        this._dic = dic;
        _isLoaded = true;
    }

    /// <summary>
    /// Random.Range with ints excludes the maximum, so non-robot picks index 0 or 1 and robot picks
    /// 2 or 3; if that index is past the end, the catch picks any entry of the filtered list, and
    /// an empty list still throws there.
    /// </summary>
    public SefiraMessage GetSefiraMessage(int key, int type, bool isRobot)
    {
        List<SefiraMessage> messages = _dic[key];
        List<SefiraMessage> list = messages.FindAll(x => x.type == type);
        try
        {
            if (isRobot == false)
            {
                return list[UnityEngine.Random.Range(0, 2)];
            }
            else
            {
                return list[UnityEngine.Random.Range(2, 4)];
            }
        }
        catch (Exception e)
        {
            return list[UnityEngine.Random.Range(0, list.Count)];
        }
    }
    /// <summary>
    /// The index is tiphType, plus 2 for robots: tiphType 1 with isRobot gives index 3; out of
    /// range falls back to the first entry of the filtered list.
    /// </summary>
    public SefiraMessage GetSefiraMessage(int key, int type, int tiphType, bool isRobot)
    {
        List<SefiraMessage> messages = _dic[key];
        List<SefiraMessage> list = messages.FindAll(x => x.type == type);
        try
        {
            if (isRobot == false)
            {
                return list[tiphType];
            }
            else
            {
                return list[tiphType + 2];
            }
        }
        catch (Exception e)
        {
            return list[0];
        }
    }
}


public class SefiraMessage
{
    private int _type;
    public int type
    {
        get
        {
            return _type;
        }
    }

    private int _descId;
    private string _desc;

    public SefiraMessage(int t, int d, string s)
    {
        _type = t;
        _descId = d;
        _desc = s;
    }

    /// <summary>
    /// Placeholder message with type 1, id 1 and text "UNKNOWN".
    /// </summary>
    public SefiraMessage()
    {
        _type = 1;
        _descId = 1;
        _desc = "UNKNOWN";
    }

    public string desc
    {
        get
        {
            return _desc;
        }
    }

    public void PrintFields()
    {
        Debug.LogError(_type + " " + _descId + " " + _desc);
    }
}
