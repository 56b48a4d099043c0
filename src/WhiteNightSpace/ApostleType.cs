namespace WhiteNightSpace
{
    /// <summary>
    /// What an apostle of the white night is; ApostleStaticInfo.GetApostleType gives each index
    /// its type.
    /// </summary>
    public enum ApostleType
    {
        SCYTHE,
        WAND,
        SPEAR,
        BETRAYER
    }
}
