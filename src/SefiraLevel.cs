/// <summary>
/// The floors of the facility's departments: UP, MIDDILE and DOWN.
/// </summary>
public enum SefiraLevel
{
    UP,
    MIDDILE,
    DOWN
}
