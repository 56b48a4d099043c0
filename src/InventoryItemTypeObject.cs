/*
 * Wraps an InventoryItemType in an object so it can be passed in a notice's parameters and read
 * back with a cast.
 */
using System;
using Inventory;

public class InventoryItemTypeObject
{
	public InventoryItemTypeObject(InventoryItemType type)
	{
		this._type = type;
	}

	public InventoryItemType Type
	{
		get
		{
			return this._type;
		}
	}

	private InventoryItemType _type = InventoryItemType.ARMOR;
}
