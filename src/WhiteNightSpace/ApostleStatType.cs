namespace WhiteNightSpace
{
    /// <summary>
    /// An apostle roams the facility (NORMAL) or guards the corridor its master stands in
    /// (GUARDIAN, ApostleStaticInfo.GuardApostleAry).
    /// </summary>
    public enum ApostleStatType
    {
        NORMAL,
        GUARDIAN
    }
}
