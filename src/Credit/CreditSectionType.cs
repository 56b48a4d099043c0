namespace Credit
{
    /// <summary>
    /// MAIN sections rise one name at a time; SUPPORT names drift down from a pool.
    /// </summary>
    public enum CreditSectionType
    {
        MAIN,
        SUPPORT
    }
}
