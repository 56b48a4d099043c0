namespace WorkerSprite
{
    /// <summary>
    /// How a sprite resource entry loads: one sprite, or every sprite of an atlas.
    /// </summary>
    public enum SpriteResourceType
    {
        SPRITE,
        ATLAS
    }
}
