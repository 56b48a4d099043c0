/// <summary>
/// The rank a day's result is given.
/// </summary>
public enum StageRank
{
    F
}
