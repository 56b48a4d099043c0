namespace WorkerSprite
{
    /// <summary>
    /// The broad parts of a worker's look, as named in the sprite data.
    /// </summary>
    public enum SpriteRegion
    {
        FACE,
        HAIR,
        WEAPON,
        BODY,
        ATTACHMENT
    }
}
