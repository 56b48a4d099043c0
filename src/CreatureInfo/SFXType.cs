namespace CreatureInfo
{
    /// <summary>
    /// Positions of the creature window's sounds in its clip list that the codex plays (0 is a
    /// failed purchase, 7 an opened section).
    /// </summary>
    public enum SFXType
    {
        Click = 1,
        Type = 2
    }
}
