namespace BinahBoss
{
    /// <summary>
    /// The phases of the Binah core fight: START before the fight, P1 to P3 the fighting phases,
    /// END once the core is suppressed.
    /// </summary>
    public enum BinahPhase
    {
        START,
        P1,
        P2,
        P3,
        END
    }
}
