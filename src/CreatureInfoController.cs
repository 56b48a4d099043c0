/*
 * Base for creature info sections that can be unlocked by paying. It holds the section's area
 * name, its opened flag and its cost label, and it reads the current window's metadata, observe
 * data and model. Initialize sets the opened state and the cost text, and OnPurchase records the
 * region as observed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CreatureInfoController : MonoBehaviour
{
	[NonSerialized]
	public CreatureModel _currentCreature;

	[NonSerialized]
	public bool _isOpened;

	private string _areaName = "";

	private Text _cost;

	public string AreaName
	{
		get
		{
			return _areaName;
		}
	}

	public CreatureTypeInfo MetaInfo
	{
		get
		{
			return CreatureInfoWindow.CurrentWindow.MetaInfo;
		}
	}

	public CreatureObserveInfoModel ObserveInfo
	{
		get
		{
			return CreatureInfoWindow.CurrentWindow.ObserveInfo;
		}
	}

	public CreatureModel CurrentModel
	{
		get
		{
			return CreatureInfoWindow.CurrentWindow.CurrentModel;
		}
	}

	public virtual Text Cost
	{
		get
		{
			return _cost;
		}
		set
		{
			_cost = value;
		}
	}

	public void SetArea(string areaName)
	{
		_areaName = areaName;
	}

	/// <summary>
	/// Reads state from the given creature. A unique collection cost text from its script takes the
	/// place of the numeric observe cost.
	/// </summary>
	public virtual void Initialize(CreatureModel creature)
	{
		_currentCreature = creature;
		_isOpened = creature.observeInfo.GetObserveState(AreaName);
		if (Cost != null)
		{
			string text = string.Empty;
			if (creature.script.HasUniqueCollectionCost(AreaName, out text))
			{
				Cost.text = text;
			}
			else
			{
				Cost.text = creature.observeInfo.GetObserveCost(AreaName) + string.Empty;
			}
		}
	}

	/// <summary>
	/// Reads from the current window. The unique cost is checked only when the window has a model;
	/// otherwise the numeric observe cost is shown.
	/// </summary>
	public virtual void Initialize()
	{
		_isOpened = ObserveInfo.GetObserveState(AreaName);
		// A Unity object converts to false when it is null or destroyed.
		if ((bool)Cost)
		{
			if (!CreatureInfoWindow.IsCurrentModelNull())
			{
				string text = string.Empty;
				if (CurrentModel.script.HasUniqueCollectionCost(AreaName, out text))
				{
					Cost.text = text;
					return;
				}
			}
			Cost.text = ObserveInfo.GetObserveCost(AreaName).ToString();
		}
	}

	public virtual void OnPurchase()
	{
		ObserveInfo.OnObserveRegion(AreaName);
	}

	public virtual bool OnClick()
	{
		return false;
	}

	public virtual bool IsOpened()
	{
		return _isOpened;
	}

	public virtual bool IsOpenable()
	{
		return true;
	}
}
