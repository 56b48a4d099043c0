namespace WhiteNightSpace
{
    /// <summary>
    /// What an apostle is doing: waiting or walking, attacking, or down for good.
    /// </summary>
    public enum ApostleState
    {
        IDLE,
        ATTACK,
        DEAD
    }
}
