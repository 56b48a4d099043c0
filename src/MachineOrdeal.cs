/*
 * The machine ordeals: at each level a machine of its own kind (dawn: MachineDawn, noon:
 * MachineNoon, dusk: MachineDusk, which builds dawn and noon machines, midnight: MachineMidnight).
 */
using UnityEngine;

public class MachineOrdeal : OrdealBase
{
    private static CreatureTypeInfo[] _typeInfo;

    public MachineOrdeal()
    {
        _color = new Color(0.38f, 0.8f, 0.24f);
    }

    protected override CreatureTypeInfo GetCreatureTypeInfo(OrdealLevel level)
    {
        if (_typeInfo == null)
        {
            _typeInfo = new CreatureTypeInfo[]
            {
                MakeTypeInfo("MachineDawn", RiskLevel.TETH, 150, 2.5f, RwbpType.R, 4, 6),
                MakeTypeInfo("MachineNoon", RiskLevel.HE, 400, 1.5f, RwbpType.R, 8, 12),
                MakeTypeInfo("MachineDusk", RiskLevel.WAW, 1200, 0f, RwbpType.R, 0, 0),
                MakeTypeInfo("MachineMidnight", RiskLevel.ALEPH, 3000, 0f, RwbpType.B, 10, 15)
            };
        }
        return _typeInfo[(int)level];
    }

    /// <summary>
    /// Places the machine of level on node.
    /// </summary>
    public virtual MachineOrdealCreature MakeOrdealCreature(OrdealLevel level, MapNode node)
    {
        OrdealCreatureModel model = CreateOrdealCreature(level, node);
        MachineOrdealCreature script = model.script as MachineOrdealCreature;
        script.SetOrdeal(this, level);
        AddOrdealCreature(model);
        return script;
    }
}
