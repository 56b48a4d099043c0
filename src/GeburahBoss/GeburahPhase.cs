namespace GeburahBoss
{
    /// <summary>
    /// The phases of the Geburah core fight: START before the fight, P1 to P4 the fighting phases,
    /// END once the core is suppressed.
    /// </summary>
    public enum GeburahPhase
    {
        START,
        P1,
        P2,
        P3,
        P4,
        END
    }
}
