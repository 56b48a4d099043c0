/*
 * Starts the dusk circus event: after the base start logic runs, collects every active horizontal
 * passage of each opened area whose map object exists and is not HUBSHORT, then places up to two
 * dusk creatures at the centre nodes of randomly drawn passages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class CircusDuskOrdeal : CircusOrdeal
{
    /// <summary>
    /// The spawn loop stops after this many creatures, or earlier once no candidate passage
    /// remains.
    /// </summary>
    const int _spawnCnt = 2;
    public CircusDuskOrdeal()
    {
        _ordealName = "circus_dusk";
        level = OrdealLevel.DUSK;
        SetRiskLevel(RiskLevel.TETH);
    }


    public override void OnOrdealStart()
    {
        base.OnOrdealStart();
        MakeDusk();
    }




    void MakeDusk()
    {
        Sefira[] areaList = PlayerModel.instance.GetOpenedAreaList();

        List<PassageObjectModel> list = new List<PassageObjectModel>();
        foreach (var sefira in areaList)
        {
            var passageList = new List<PassageObjectModel>(sefira.passageList);
            foreach (var passage in passageList)
            {
                if (!passage.isActivate)
                {
                    continue;
                }
                if (passage.GetPassageType() != PassageType.HORIZONTAL)
                {
                    continue;
                }
                if (SefiraMapLayer.instance.GetPassageObject(passage) == null)
                {
                    continue;
                }
                if (SefiraMapLayer.instance.GetPassageObject(passage).type == SpaceObjectType.HUBSHORT)
                {
                    continue;
                }
                list.Add(passage);
            }
        }

        int cnt = 0;
        // A continue in a do-while jumps to the condition, so a passage without a centre node is
        // dropped and another is drawn; used passages stay in the list, so both spawns can land on
        // one node.
        do
        {
            var passage = list[UnityEngine.Random.Range(0, list.Count)];
            MapNode bossNode = passage.centerNode;
            if (bossNode == null)
            {
                list.Remove(passage);
                continue;
            }
            MakeOrdealCreature(OrdealLevel.DUSK, bossNode);
            cnt++;
        }
        while (list.Count > 0 && cnt < _spawnCnt);

    }
}
