/*
 * The scavenger ordeal: packs of ScavengerNoon that roam, strike and devour the fallen. A
 * scavenger is placed facing the first of the given directions.
 */
using UnityEngine;

public class ScavengerOrdeal : OrdealBase
{
    private static CreatureTypeInfo _noonInfo;

    public ScavengerOrdeal()
    {
        _color = new Color(0.55f, 0.35f, 0.2f);
    }

    protected override CreatureTypeInfo GetCreatureTypeInfo(OrdealLevel level)
    {
        if (_noonInfo == null)
        {
            _noonInfo = MakeTypeInfo("ScavengerNoon", RiskLevel.HE, 350, 2.5f, RwbpType.B, 4, 5);
        }
        return level == OrdealLevel.NOON ? _noonInfo : null;
    }

    public virtual ScavengerOrdealCreature MakeOrdealCreature(OrdealLevel level, MapNode node, UnitDirection[] dirs)
    {
        OrdealCreatureModel model = CreateOrdealCreature(level, node);
        if (dirs != null && dirs.Length > 0)
        {
            model.GetMovableNode().SetDirection(dirs[0]);
        }
        ScavengerOrdealCreature script = model.script as ScavengerOrdealCreature;
        script.SetOrdeal(this, level);
        AddOrdealCreature(model);
        return script;
    }
}
