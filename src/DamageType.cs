/// <summary>
/// How an attack reaches its target.
/// </summary>
public enum DamageType
{
    RANGED
}
