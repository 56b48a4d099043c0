/*
 * Base for the event's insect creatures: SetOrdeal stores the owning event, level, risk and name,
 * OnDie reports the death back to that event, and SetMidnight links a BugMidnight. ReadyToTeleport
 * is an empty overridable hook.
 */
using UnityEngine;

public class BugOrdealCreature : CreatureBase
{
    public enum BugPhase
    {
        ReadyToTeleport,
        Teleporting,
        Moving,
        Attack,
        Spawning
    }

    protected BugMidnight _midnight;
    protected BugOrdeal _ordealScript;
    protected OrdealLevel _level;
    protected BugPhase _phase;
    protected RiskLevel _risk;
    /// <summary>
    /// Name returned by GetOrdealName until SetOrdeal replaces it.
    /// </summary>
    protected string _name = "bug_dawn";

    public virtual string GetOrdealName()
    {
        return _name;
    }

    public virtual void SetOrdeal(BugOrdeal ordealScript, OrdealLevel level, RiskLevel risk, string name)
    {
        _ordealScript = ordealScript;
        _level = level;
        _risk = risk;
        _name = name;
        Debug.Log(_ordealScript + " " + _level);
    }

    public virtual void OnDie()
    {
        // SetOrdeal must run first, or there is no event to report to.
        _ordealScript.OnDie(model as OrdealCreatureModel);
    }

    /// <summary>
    /// Does nothing here. Subclasses override it to react to a passage.
    /// </summary>
    public virtual void ReadyToTeleport(PassageObjectModel passage)
    {
    }

    public void SetMidnight(BugMidnight midnight)
    {
        _midnight = midnight;
    }

    public BugMidnight Midnight
    {
        get { return _midnight; }
    }

    public RiskLevel Risk
    {
        get { return _risk; }
    }
}
