namespace Inventory
{
    /// <summary>
    /// The tabs of the inventory: weapons and armour.
    /// </summary>
    public enum InventoryItemType
    {
        WEAPON,
        ARMOR
    }
}
