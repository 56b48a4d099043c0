namespace BinahBoss
{
    /// <summary>
    /// Where a BinahAction stands: START until the core starts it, EXECUTE while it runs, ENDED
    /// once it asks to be ended.
    /// </summary>
    public enum BinahActionState
    {
        START,
        EXECUTE,
        ENDED
    }
}
