namespace WorkerSprite
{
    /// <summary>
    /// The equipment regions of the worker sprite data: clothes sets, weapons and gift attachments.
    /// </summary>
    public enum EquipmentSpriteRegion
    {
        CLOTHES,
        WEAPON,
        ATTACHMENTS
    }
}
