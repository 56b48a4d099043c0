/// <summary>
/// Base of the clowns of the circus ordeals. SetOrdeal must be called before OnDie, which tells
/// the ordeal the clown is gone.
/// </summary>
public class CircusOrdealCreature : CreatureBase
{
    protected CircusOrdeal _ordealScript;
    protected OrdealLevel _level;

    public virtual void SetOrdeal(CircusOrdeal ordealScript, OrdealLevel level)
    {
        _ordealScript = ordealScript;
        _level = level;
    }

    public virtual void OnDie()
    {
        _ordealScript.OnDie(model as OrdealCreatureModel);
    }
}
