/// <summary>
/// Lazily creates one shared instance on the first read of instance; the private constructor keeps
/// other code from making more.
/// </summary>
public class ObserveInfoManager
{
    static ObserveInfoManager() { }
    ObserveInfoManager() { }

    private static ObserveInfoManager _instance = null;

    public static ObserveInfoManager instance
    {
        get
        {
            if (_instance == null)
                _instance = new ObserveInfoManager();
            return _instance;
        }
    }
}
