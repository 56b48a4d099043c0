/// <summary>
/// Pairs a region name, empty by default, with an observation cost.
/// </summary>
public class ObserveInfoData
{
    public string regionName = string.Empty;
    public int observeCost;
}
