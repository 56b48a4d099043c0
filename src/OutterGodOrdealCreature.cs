/// <summary>
/// Base for outer god ordeal creatures: SetOrdeal stores the owning ordeal and its level, and OnDie
/// reports this creature's model to that ordeal.
/// </summary>
public class OutterGodOrdealCreature : CreatureBase
{
    protected OutterGodOrdeal _ordealScript;
    protected OrdealLevel _level;

    public virtual void SetOrdeal(OutterGodOrdeal ordealScript, OrdealLevel level)
    {
        _ordealScript = ordealScript;
        _level = level;
    }

    public virtual void OnDie()
    {
        _ordealScript.OnDie(model as OrdealCreatureModel);
    }
}
