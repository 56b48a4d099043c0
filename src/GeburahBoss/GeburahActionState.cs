namespace GeburahBoss
{
    /// <summary>
    /// Where a GeburahAction stands: START until the core starts it, EXECUTE while it runs, ENDED
    /// once it asks to be ended.
    /// </summary>
    public enum GeburahActionState
    {
        START,
        EXECUTE,
        ENDED
    }
}
