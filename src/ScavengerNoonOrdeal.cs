/*
 * Spawns the noon scavenger ordeal. On start, MakeNoon draws up to four opened sefiras at random
 * without repeats. In each, it picks a random active horizontal passage that has a map object and
 * is not a short hub. MakeScavengers then places three creatures around that passage's centre
 * node: one offset left, one in the middle facing a random way, and one offset right.
 */
using System.Collections.Generic;
using UnityEngine;

internal class ScavengerNoonOrdeal : ScavengerOrdeal
{
    private const int _spawnPerSefira = 3;
    private const int _maxNumOfSefira = 4;
    private const float _leftDist = -3f;
    private const float _centerDist = 0f;
    private const float _rightDist = 3f;

    public ScavengerNoonOrdeal()
    {
        _ordealName = "scavenger_noon";
        level = OrdealLevel.NOON;
        SetRiskLevel(RiskLevel.HE);
        SetColor();
    }

    public override void OnOrdealStart()
    {
        base.OnOrdealStart();
        MakeNoon();
    }

    private void MakeNoon()
    {
        // Get Initial Sefiras
        List<Sefira> remainingSefiras = new List<Sefira>(SefiraManager.instance.GetOpendSefiraList());

        // It will spawn scavengers in only 4 random sefiras.
        for (int i = 0; i < _maxNumOfSefira; i++)
        {
            Sefira SefiraOut = GetSefira(ref remainingSefiras);
            if (SefiraOut == null)
                break; // All Sefira was used. It will break the loop

            List<PassageObjectModel> Passages = GetPassages(SefiraOut);

            if (Passages.Count <= 0)
            {
                // The sefira has already been removed from the pool, so a retry simply moves on to
                // another. With six opened sefiras of which two have no usable passage, four
                // groups are still made, and the loop ends early once the pool is empty.
                i--; //Try Again
                continue;
            }

            // Get Central Node
            PassageObjectModel r_passage = Passages[UnityEngine.Random.Range(0, Passages.Count)];
            MapNode centerNode = GetNode(r_passage);

            if (centerNode == null)
            {
                i--; //Try Again
                continue;
            }

            MakeScavengers(centerNode);
        };
    }

    private void MakeScavengers(MapNode node)
    {
        for (int i = 0; i < _spawnPerSefira; i++)
        {
            UnitDirection dir = UnitDirection.LEFT;
            float dist = 0f;
            switch (i % _spawnPerSefira)
            {
                case 0:
                    dist = _leftDist;
                    break;
                case 1:
                    // The middle creature faces right half the time and left otherwise.
                    if (UnityEngine.Random.value < 0.5) dir = UnitDirection.RIGHT;
                    dist = _centerDist;
                    break;
                case 2:
                    dir = UnitDirection.RIGHT;
                    dist = _rightDist;
                    break;
                default:
                    break;
            }
            ScavengerOrdealCreature abno = MakeOrdealCreature(OrdealLevel.NOON, node, new UnitDirection[] { dir });
            // Only the side creatures are moved. Each is reassigned to the side node that
            // GetSideMovableNode returns for its direction and distance, turned to face that
            // direction.
            if (dist != _centerDist)
            {
                MovableObjectNode sideNode = abno.movable.GetSideMovableNode(dir, dist);
                sideNode.SetDirection(dir);
                abno.movable.Assign(sideNode);
            }
            Vector3 pos = abno.Unit.animTarget.transform.position;
            // Each creature's z is lowered by 0.01 times the current size of
            // _curOrdealCreatureList, e.g. by 0.05 when it holds five, so overlapping sprites get
            // distinct depths.
            pos.z = pos.z - 0.01f * _curOrdealCreatureList.Count;
            abno.Unit.animTarget.transform.position = pos;
        }
    }

    /// <summary>
    /// Removes the chosen sefira from remain so it cannot be picked again, and returns null once
    /// remain is empty.
    /// </summary>
    private Sefira GetSefira(ref List<Sefira> remain)
    {
        if (remain.Count <= 0)
            return null;
        Sefira sefira = remain[UnityEngine.Random.Range(0, remain.Count)];
        remain.Remove(sefira);
        return sefira;
    }

    private List<PassageObjectModel> GetPassages(Sefira sefira)
    {
        List<PassageObjectModel> node_list = new List<PassageObjectModel>();
        List<PassageObjectModel> selections = new List<PassageObjectModel>(sefira.passageList);
        foreach (PassageObjectModel tmp in selections) {
            if (!tmp.isActivate) continue;
            if (tmp.type != PassageType.HORIZONTAL) continue;
            if (SefiraMapLayer.instance.GetPassageObject(tmp) == null) continue;
            if (SefiraMapLayer.instance.GetPassageObject(tmp).type == SpaceObjectType.HUBSHORT) continue;
            node_list.Add(tmp);
        }
        return node_list;
    }
    private MapNode GetNode(PassageObjectModel passage)
    {
        MapNode node = null;
        if (passage != null)
            node = passage.centerNode;
        return node;
    }
}
