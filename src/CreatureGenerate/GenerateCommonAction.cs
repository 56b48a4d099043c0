namespace CreatureGenerate
{
    /// <summary>
    /// A day's special rule for the creatures offered: none, only the listed ids, or never them.
    /// </summary>
    public enum GenerateCommonAction
    {
        NONE,
        ONLY,
        REMOVE
    }
}
