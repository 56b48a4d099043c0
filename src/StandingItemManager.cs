/// <summary>
/// Hands out the instance ids of standing items, apart from those of the other units.
/// </summary>
public class StandingItemManager
{
    private const long firstInstId = 300000L;

    private static StandingItemManager _instance;

    public static StandingItemManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new StandingItemManager();
            }
            return _instance;
        }
    }

    private long _nextInstId = firstInstId;

    public long GetInstId()
    {
        return _nextInstId++;
    }
}
