using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The midnight bug ordeal: one great bug that burrows and surfaces in the main room of another
/// department each time, rather one where staff are alive.
/// </summary>
public class BugMidnightOrdeal : BugOrdeal
{
    public BugMidnightOrdeal()
    {
        _ordealName = "bug_midnight";
        level = OrdealLevel.MIDNIGHT;
        SetRiskLevel(RiskLevel.ALEPH);
    }

    public override void OnOrdealStart()
    {
        base.OnOrdealStart();
        Sefira[] opened = PlayerModel.instance.GetOpenedAreaList();
        if (opened.Length == 0)
        {
            return;
        }
        Sefira sefira = opened[Random.Range(0, opened.Length)];
        if (sefira.sefiraPassage != null && sefira.sefiraPassage.centerNode != null)
        {
            MakeOrdealCreature(level, sefira.sefiraPassage.centerNode, null, new UnitDirection[] { UnitDirection.LEFT });
        }
    }

    /// <summary>
    /// The centre of the main room of an opened department other than the midnight bug's own, one
    /// with living staff when there is one; null when there is no other department.
    /// </summary>
    public MapNode GetTargetNode()
    {
        Sefira current = null;
        foreach (OrdealCreatureModel creature in _curOrdealCreatureList)
        {
            if (creature.script is BugMidnight)
            {
                current = creature.sefira;
            }
        }
        List<Sefira> all = new List<Sefira>();
        List<Sefira> staffed = new List<Sefira>();
        foreach (Sefira sefira in PlayerModel.instance.GetOpenedAreaList())
        {
            if (sefira == current || sefira.sefiraPassage == null || sefira.sefiraPassage.centerNode == null)
            {
                continue;
            }
            all.Add(sefira);
            foreach (AgentModel agent in sefira.agentList)
            {
                if (!agent.IsDead())
                {
                    staffed.Add(sefira);
                    break;
                }
            }
        }
        List<Sefira> candidates = staffed.Count > 0 ? staffed : all;
        if (candidates.Count == 0)
        {
            return null;
        }
        return candidates[Random.Range(0, candidates.Count)].sefiraPassage.centerNode;
    }

    /// <summary>
    /// The bug goes under to node: from now on it belongs to node's department.
    /// </summary>
    public void OnTeleport(MapNode node, BugMidnight bug)
    {
        Sefira sefira = node.GetAttachedPassage().GetSefira();
        bug.model.sefira = sefira;
        bug.model.sefiraNum = sefira == null ? string.Empty : sefira.indexString;
    }
}
