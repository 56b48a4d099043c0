using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fixers' ordeal: one fixer of each colour (black, white, red, pale), each at the centre of
/// the main room of a different opened department.
/// </summary>
public class FixerOrdeal : OrdealBase
{
    private static readonly string[] _fixers = { "FixerBlack", "FixerWhite", "FixerRed", "FixerPale" };
    private static Dictionary<string, CreatureTypeInfo> _typeInfo;
    private string _nextFixer;

    public FixerOrdeal()
    {
        _ordealName = "fixer_dusk";
        level = OrdealLevel.DUSK;
        SetRiskLevel(RiskLevel.WAW);
        _color = new Color(0.9f, 0.9f, 0.9f);
        SetColor();
    }

    protected override CreatureTypeInfo GetCreatureTypeInfo(OrdealLevel level)
    {
        if (_typeInfo == null)
        {
            _typeInfo = new Dictionary<string, CreatureTypeInfo>
            {
                { "FixerBlack", MakeTypeInfo("FixerBlack", RiskLevel.WAW, 1500, 3f, RwbpType.B, 10, 15) },
                { "FixerWhite", MakeTypeInfo("FixerWhite", RiskLevel.WAW, 1500, 2.5f, RwbpType.W, 10, 15) },
                { "FixerRed", MakeTypeInfo("FixerRed", RiskLevel.WAW, 1500, 3f, RwbpType.R, 10, 15) },
                { "FixerPale", MakeTypeInfo("FixerPale", RiskLevel.WAW, 1500, 3.5f, RwbpType.P, 10, 15) },
                // The claw, which the first stage of Kether's core suppression brings in.
                { "FixerClaw", MakeTypeInfo("FixerClaw", RiskLevel.ALEPH, 1500, 3f, RwbpType.R, 15, 25) }
            };
        }
        return _typeInfo[_nextFixer];
    }

    public override void OnOrdealStart()
    {
        base.OnOrdealStart();
        List<Sefira> sefiras = new List<Sefira>(PlayerModel.instance.GetOpenedAreaList());
        foreach (string fixer in _fixers)
        {
            if (sefiras.Count == 0)
            {
                break;
            }
            Sefira sefira = sefiras[Random.Range(0, sefiras.Count)];
            sefiras.Remove(sefira);
            if (sefira.sefiraPassage != null && sefira.sefiraPassage.centerNode != null)
            {
                MakeOrdealCreature(fixer, sefira.sefiraPassage.centerNode);
            }
        }
    }

    /// <summary>
    /// Places the fixer whose script is named fixer on node.
    /// </summary>
    public FixerCreature MakeOrdealCreature(string fixer, MapNode node)
    {
        _nextFixer = fixer;
        OrdealCreatureModel model = CreateOrdealCreature(level, node);
        FixerCreature script = model.script as FixerCreature;
        script.SetOrdeal(this, model.metaInfo.GetRiskLevel(), "fixer_" + fixer.Substring("Fixer".Length).ToLower());
        AddOrdealCreature(model);
        return script;
    }
}
