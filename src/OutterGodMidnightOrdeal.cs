/*
 * The midnight ordeal from outside: one creature of each damage kind (R, W, B, P), each at the
 * centre of the main room of a different opened department.
 */
using System.Collections.Generic;
using UnityEngine;

public class OutterGodMidnightOrdeal : OutterGodOrdeal
{
    private static readonly RwbpType[] _kinds = { RwbpType.R, RwbpType.W, RwbpType.B, RwbpType.P };
    /// <summary>
    /// Built once, on the first call from any instance, and shared by all of them.
    /// </summary>
    private static Dictionary<RwbpType, CreatureTypeInfo> _kindInfo;
    /// <summary>
    /// GetCreatureTypeInfo returns the entry for this kind, so OnOrdealStart sets it just before
    /// each MakeOrdealCreature.
    /// </summary>
    private RwbpType _nextKind;

    public OutterGodMidnightOrdeal()
    {
        _ordealName = "outtergod_midnight";
        level = OrdealLevel.MIDNIGHT;
        SetRiskLevel(RiskLevel.ALEPH);
        SetColor();
    }

    /// <summary>
    /// Ignores level: the data chosen depends only on _nextKind.
    /// </summary>
    protected override CreatureTypeInfo GetCreatureTypeInfo(OrdealLevel level)
    {
        if (_kindInfo == null)
        {
            _kindInfo = new Dictionary<RwbpType, CreatureTypeInfo>();
            foreach (RwbpType kind in _kinds)
            {
                // The four kinds share one name.
                CreatureTypeInfo info = MakeTypeInfo("OutterGodMidnight_" + kind, RiskLevel.ALEPH, 2500, 0f, kind, 45, 90);
                info.name = "Ordeal_OutterGodMidnight_name";
                _kindInfo.Add(kind, info);
            }
        }
        return _kindInfo[_nextKind];
    }

    public override void OnOrdealStart()
    {
        base.OnOrdealStart();
        // A copy, so taking departments out of it leaves the player's list unchanged.
        List<Sefira> sefiras = new List<Sefira>(PlayerModel.instance.GetOpenedAreaList());
        foreach (RwbpType kind in _kinds)
        {
            // With fewer than four opened departments, the kinds left over make nothing: with
            // three, R, W and B are placed and P is not.
            if (sefiras.Count == 0)
            {
                break;
            }
            Sefira sefira = sefiras[Random.Range(0, sefiras.Count)];
            // Each department is removed once picked, so no two kinds share one.
            sefiras.Remove(sefira);
            // A department without a passage or centre node is still used up, and that kind is
            // skipped, not tried elsewhere.
            if (sefira.sefiraPassage == null || sefira.sefiraPassage.centerNode == null)
            {
                continue;
            }
            _nextKind = kind;
            MakeOrdealCreature(level, sefira.sefiraPassage.centerNode);
        }
    }
}
