/// <summary>
/// The data of a kind of standing item: the script that drives it and its hp (0 keeps the
/// script's own until a reset, which fills it to this).
/// </summary>
public class ItemObjectData
{
    public long id;
    public string script = string.Empty;
    public int maxHp;
}
