namespace WorkerSprite
{
    /// <summary>
    /// The hand that holds a unique weapon sprite.
    /// </summary>
    public enum UniqueWeaponPos
    {
        RIGHTHAND,
        LEFTHAND
    }
}
