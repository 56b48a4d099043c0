/*
 * Starts the noon circus event: after the base start logic, gathers the active horizontal passages
 * of opened areas that have a map object other than HUBSHORT, and spawns one noon creature at the
 * centre node of a random one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class CircusNoonOrdeal : CircusOrdeal
{
    public CircusNoonOrdeal()
    {
        _ordealName = "circus_noon";
        level = OrdealLevel.NOON;
        SetRiskLevel(RiskLevel.TETH);
    }


    public override void OnOrdealStart()
    {
        base.OnOrdealStart();
        MakeTents();
    }


    void MakeTents()
    {
        Sefira[] areaList = PlayerModel.instance.GetOpenedAreaList();

        List<PassageObjectModel> list = new List<PassageObjectModel>();
        foreach (var sefira in areaList)
        {
            var passageList = new List<PassageObjectModel>(sefira.passageList);
            foreach (var passage in passageList)
            {
                // These checks match the dusk event's filter, so both events choose from the same
                // kind of corridor.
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

        // Draws until a passage with a centre node is found; the break ends the loop after one
        // spawn, and removing nodeless passages ends it when none are left.
        do
        {
            var passage = list[UnityEngine.Random.Range(0, list.Count)];
            MapNode bossNode = passage.centerNode;
            if (bossNode == null)
            {
                list.Remove(passage);
                continue;
            }
            MakeOrdealCreature(OrdealLevel.NOON, bossNode);
            break;
        }
        while (list.Count > 0);

    }
}
