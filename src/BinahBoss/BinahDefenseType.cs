namespace BinahBoss
{
    /// <summary>
    /// The defence the Binah core takes; its value plus one is the defence id of the core's data
    /// (BinahBossBase builds the table).
    /// </summary>
    public enum BinahDefenseType
    {
        DEFAULT,
        RESIST,
        IMMUNE,
        FATAL
    }
}
