/*
 * What a department's living officers are worth, by the officer alive level of
 * SefiraManager.GetOfficerAliveLevel (0 to 3).
 */
public static class SefiraAbilityValueInfo
{
    /// <summary>
    /// Percent taken off the cost of making E.G.O. gear while Binah's officers live.
    /// </summary>
    public static readonly int[] binahOfficerAliveValues = { 0, 5, 10, 15 };
}
