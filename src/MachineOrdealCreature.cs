/// <summary>
/// Base of the machines of the machine ordeals. SetOrdeal must be called before OnDie, which tells
/// the ordeal the machine is gone.
/// </summary>
public class MachineOrdealCreature : CreatureBase
{
    protected MachineOrdeal _ordealScript;
    protected OrdealLevel _level;

    public virtual void SetOrdeal(MachineOrdeal ordealScript, OrdealLevel level)
    {
        _ordealScript = ordealScript;
        _level = level;
    }

    public virtual void OnDie()
    {
        _ordealScript.OnDie(model as OrdealCreatureModel);
    }
}
