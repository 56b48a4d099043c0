namespace WorkerSprite
{
    /// <summary>
    /// Which sprite library a controller holds: the face and hair parts, or the equipment.
    /// </summary>
    public enum SpriteRegionType
    {
        BASIC,
        EQUIPMENT
    }
}
