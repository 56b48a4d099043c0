/*
 * Geburah's core suppression: the Geburah core (GeburahCoreScript) rises in the department's
 * centre and fights through its four phases; the suppression is cleared when the core is beaten
 * in the last one.
 */
using System.Collections.Generic;
using GeburahBoss;

public class GeburahBossBase : SefiraBossBase
{
    public const int coreMaxHp = 2000;

    private GeburahCoreScript _core;

    public GeburahBossBase() : base(SefiraEnum.GEBURAH)
    {
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        Dictionary<string, DefenseInfo> defense = new Dictionary<string, DefenseInfo>();
        defense.Add("1", MakeDefense(1f));
        _core = MakeCore("GeburahCoreScript", "GeburahCore", coreMaxHp, GeburahCoreScript.defaultSpeed, defense, Sefira.sefiraPassage.centerNode).script as GeburahCoreScript;
        _core.SetBossBase(this);
        _core.OnStageStart();
    }

    public override void Update()
    {
        if (_core != null)
        {
            _core.Update();
        }
    }

    public override bool IsCleared()
    {
        return _core != null && _core.Phase == GeburahPhase.END;
    }

    public override void OnStageRelease()
    {
        if (_core != null)
        {
            _core.InterruptCurrentAction();
            _core.ClearActionQueue();
            _core = null;
        }
        base.OnStageRelease();
    }
}
