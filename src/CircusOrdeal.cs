/*
 * The circus ordeals: dawn clowns (CircusDawn), the noon clown (CircusNoon) and the dusk clowns
 * (CircusDusk).
 */
using UnityEngine;

/// <summary>
/// Colours the circus ordeals red and supplies their creature data, while MakeOrdealCreature makes
/// a clown on a node, ties its script to this ordeal and level, and registers it.
/// </summary>
public class CircusOrdeal : OrdealBase
{
    private static CreatureTypeInfo[] _typeInfo;

    public CircusOrdeal()
    {
        _color = new Color(0.86f, 0.16f, 0.16f);
        OrdealColor = _color;
    }

    protected override CreatureTypeInfo GetCreatureTypeInfo(OrdealLevel level)
    {
        // The table is static, so it is built on first use and shared by every circus ordeal.
        if (_typeInfo == null)
        {
            _typeInfo = new CreatureTypeInfo[]
            {
                MakeTypeInfo("CircusDawn", RiskLevel.TETH, 100, 3f, RwbpType.R, 3, 5),
                MakeTypeInfo("CircusNoon", RiskLevel.HE, 500, 2f, RwbpType.R, 4, 8),
                MakeTypeInfo("CircusDusk", RiskLevel.WAW, 1500, 2f, RwbpType.R, 12, 14),
                null
            };
        }
        // Indexed by the level's value; the fourth entry is null, so that level has no circus
        // creature.
        return _typeInfo[(int)level];
    }

    public virtual CircusOrdealCreature MakeOrdealCreature(OrdealLevel level, MapNode node)
    {
        OrdealCreatureModel model = CreateOrdealCreature(level, node);
        CircusOrdealCreature script = model.script as CircusOrdealCreature;
        script.SetOrdeal(this, level);
        AddOrdealCreature(model);
        return script;
    }
}
