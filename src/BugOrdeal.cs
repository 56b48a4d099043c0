/*
 * The bug ordeals: dawn bugs (BugDawn), dusk bugs (BugDusk) and the midnight bug (BugMidnight),
 * which lays dusk bugs. A bug is placed facing the first of the given directions, and a bug laid
 * by a midnight bug knows its mother.
 */
using UnityEngine;

public class BugOrdeal : OrdealBase
{
    private static CreatureTypeInfo[] _typeInfo;

    public BugOrdeal()
    {
        _color = new Color(0.95f, 0.8f, 0.2f);
        OrdealColor = _color;
    }

    protected override CreatureTypeInfo GetCreatureTypeInfo(OrdealLevel level)
    {
        if (_typeInfo == null)
        {
            _typeInfo = new CreatureTypeInfo[]
            {
                MakeTypeInfo("BugDawn", RiskLevel.TETH, 120, 3f, RwbpType.R, 3, 4),
                null,
                MakeTypeInfo("BugDusk", RiskLevel.WAW, 800, 2f, RwbpType.R, 10, 15),
                MakeTypeInfo("BugMidnight", RiskLevel.ALEPH, 4000, 0f, RwbpType.R, 500, 500)
            };
        }
        return _typeInfo[(int)level];
    }

    public virtual BugOrdealCreature MakeOrdealCreature(OrdealLevel level, MapNode node, BugMidnight midnight, UnitDirection[] dirs)
    {
        OrdealCreatureModel model = CreateOrdealCreature(level, node);
        if (dirs != null && dirs.Length > 0)
        {
            model.GetMovableNode().SetDirection(dirs[0]);
        }
        BugOrdealCreature script = model.script as BugOrdealCreature;
        script.SetOrdeal(this, level, model.metaInfo.GetRiskLevel(), "bug_" + level.ToString().ToLower());
        if (midnight != null)
        {
            script.SetMidnight(midnight);
        }
        AddOrdealCreature(model);
        return script;
    }
}
