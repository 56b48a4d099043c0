/*
 * Provides a lazily created shared table that maps an area name to an ordered list of names, where
 * a name's position gives its rank. It also provides a base type whose objects compare by a stored
 * integer rank. Init accepts the table only once, and InitialSetting reads that table, so Init
 * must come first.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class HierarchicalDataManager
{
    static HierarchicalDataManager _intance;
    public static string Uncon = "Uncontrollable";

    public Dictionary<string, List<string>> lib;
    private bool isInitiated = false;

    public static HierarchicalDataManager instance
    {
        get
        {
            if (_intance == null)
            {
                _intance = new HierarchicalDataManager();
            }
            return _intance;
        }
    }
    public bool IsInit
    {
        get
        {
            return isInitiated;
        }
    }
    public void Init(Dictionary<string, List<string>> lib)
    {
        // Later Init calls are ignored, so the first table passed stays in use.
        if (isInitiated != false)
            return;
        isInitiated = true;
        this.lib = lib;
    }
    public int InitialSetting(string area, string name)
    {
        List<string> list = null;
        if (lib.TryGetValue(area, out list))
        {
            // The list position is the rank; a name missing from a known area yields -1, while an
            // unknown area yields 0.
            return list.IndexOf(name);
        }
        else
        {
            Debug.Log("Cannot find " + area + " " + name);
            return 0;
        }
    }
}

public class HierarchicalData
{
	protected int _H_index=0;
    public int HierachicalIndex
    {
        get
        {
            return _H_index;
        }
    }
	public void InitialSetting(){

	}

	public String GetHierachicalName(){
		return ToString ();
	}


	public virtual void SetHierarchicalIndex(int value){
		_H_index = value;
	}

	public int Comparer(HierarchicalData compared){
		return HierachicalIndex.CompareTo (compared.HierachicalIndex);
	}

	/// <summary>
	/// A lower index ranks higher: comparing index 1 with 3 gives true.
	/// </summary>
	public bool isUpperHierarchy(HierarchicalData compared){
		int i = Comparer (compared);
		if (i < 0) {
			return true;
		} else {
			return false;
		}
	}
    
    public static int Comparer(HierarchicalData a, HierarchicalData b)
    {
        return a.HierachicalIndex.CompareTo(b.HierachicalIndex);
    }
}
