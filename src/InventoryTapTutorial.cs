/*
 * Completes when an inventory tab-change notice carries an InventoryItemTypeObject whose type
 * matches the configured type. The subscription is dropped on completion or on disable.
 */
using System;
using Inventory;

public class InventoryTapTutorial : Tutorial, IObserver
{
	public override void StartTutorial()
	{
		Notice.instance.Observe(NoticeName.OnChangeInventoryTap, this);
		base.StartTutorial();
	}

	public void OnNotice(string notice, params object[] param)
	{
		// Notices without parameters, or whose first parameter isn't that wrapper, are ignored.
		if (notice == NoticeName.OnChangeInventoryTap && param != null && param.Length >= 1)
		{
			InventoryItemTypeObject inventoryItemTypeObject = param[0] as InventoryItemTypeObject;
			if (inventoryItemTypeObject != null && inventoryItemTypeObject.Type == this.type)
			{
				this.CompleteTutorial();
			}
		}
	}

	private void OnDisable()
	{
		Notice.instance.Remove(NoticeName.OnChangeInventoryTap, this);
	}

	public override void CompleteTutorial()
	{
		Notice.instance.Remove(NoticeName.OnChangeInventoryTap, this);
		base.CompleteTutorial();
	}

	public InventoryItemType type = InventoryItemType.ARMOR;
}
