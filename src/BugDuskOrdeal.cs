using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dusk bug ordeal: one large bug at the centre of a hallway of each of up to four opened
/// departments.
/// </summary>
public class BugDuskOrdeal : BugOrdeal
{
    private const int _sefiraMax = 4;

    public BugDuskOrdeal()
    {
        _ordealName = "bug_dusk";
        level = OrdealLevel.DUSK;
        SetRiskLevel(RiskLevel.WAW);
    }

    public override void OnOrdealStart()
    {
        base.OnOrdealStart();
        List<Sefira> sefiras = new List<Sefira>(PlayerModel.instance.GetOpenedAreaList());
        for (int i = 0; i < _sefiraMax && sefiras.Count > 0; i++)
        {
            Sefira sefira = sefiras[Random.Range(0, sefiras.Count)];
            sefiras.Remove(sefira);
            List<PassageObjectModel> passages = GetPassages(sefira, PassageType.HORIZONTAL, PassageType.DEPARTMENT);
            if (passages.Count == 0)
            {
                continue;
            }
            MapNode node = passages[Random.Range(0, passages.Count)].centerNode;
            if (node != null)
            {
                MakeOrdealCreature(level, node, null, new UnitDirection[] { UnitDirection.LEFT });
            }
        }
    }
}
