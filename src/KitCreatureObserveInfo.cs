/// <summary>
/// Plain data holder: an integer need plus log and description strings.
/// </summary>
public class KitCreatureObserveInfo
{
    public int need;
    public string log;
    public string desc;
}
