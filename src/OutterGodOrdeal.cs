/*
 * The ordeals of the creatures from outside: dawn (OutterGodDawn), noon (OutterGodNoon, which
 * falls from above) and midnight (OutterGodMidnightOrdeal keeps the data of its own kinds).
 */
using UnityEngine;

public class OutterGodOrdeal : OrdealBase
{
    private static CreatureTypeInfo[] _typeInfo;

    public OutterGodOrdeal()
    {
        _color = new Color(0.85f, 0.45f, 0.85f);
    }

    protected override CreatureTypeInfo GetCreatureTypeInfo(OrdealLevel level)
    {
        if (_typeInfo == null)
        {
            _typeInfo = new CreatureTypeInfo[]
            {
                MakeTypeInfo("OutterGodDawn", RiskLevel.TETH, 120, 1.5f, RwbpType.W, 3, 5),
                MakeTypeInfo("OutterGodNoon", RiskLevel.HE, 600, 0f, RwbpType.B, 1, 2),
                null,
                null
            };
        }
        return _typeInfo[(int)level];
    }

    public virtual OutterGodOrdealCreature MakeOrdealCreature(OrdealLevel level, MapNode node)
    {
        OrdealCreatureModel model = CreateOrdealCreature(level, node);
        OutterGodOrdealCreature script = model.script as OutterGodOrdealCreature;
        script.SetOrdeal(this, level);
        AddOrdealCreature(model);
        return script;
    }
}
