/*
 * One point of the facility map: an id, a world position, the passage it stands in and the edges
 * that join it to other points. Nodes are made by MapGraph.LoadMap and never change position.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapNode
{
    private string id;
    private Vector3 position;
    private PassageObjectModel attachedPassage;
    private List<MapEdge> edges = new List<MapEdge>();

    /// <summary>
    /// False marks a point that units should not pick as a destination; every node starts active.
    /// </summary>
    public bool activate = true;

    public MapNode(string id, Vector3 position, PassageObjectModel attachedPassage)
    {
        this.id = id;
        this.position = position;
        this.attachedPassage = attachedPassage;
    }

    public string GetId()
    {
        return id;
    }

    public Vector3 GetPosition()
    {
        return position;
    }

    /// <summary>
    /// The passage the node belongs to; null for a node listed outside any passage.
    /// </summary>
    public PassageObjectModel GetAttachedPassage()
    {
        return attachedPassage;
    }

    public void AddEdge(MapEdge edge)
    {
        edges.Add(edge);
    }

    /// <summary>
    /// A copy of the node's edges, so callers may not change the graph through it.
    /// </summary>
    public MapEdge[] GetEdges()
    {
        return edges.ToArray();
    }

    /// <summary>
    /// Orders nodes from left to right, for List.Sort.
    /// </summary>
    public static int CompareByX(MapNode a, MapNode b)
    {
        return a.position.x.CompareTo(b.position.x);
    }

    private List<MapNode> teleportNodes;
    private UnitDirection teleportDirection = UnitDirection.OTHER;

    /// <summary>
    /// Makes the node send units that reach it walking the given way (OTHER: any way) to one of
    /// targets, as MovableObjectNode does.
    /// </summary>
    public void SetTeleport(List<MapNode> targets, UnitDirection direction)
    {
        teleportNodes = targets;
        teleportDirection = direction;
    }

    public void ClearTeleportNode()
    {
        teleportNodes = null;
        teleportDirection = UnitDirection.OTHER;
    }

    /// <summary>
    /// Where the node sends units, or null when it sends none.
    /// </summary>
    public List<MapNode> GetTeleportNodes()
    {
        return teleportNodes;
    }

    public UnitDirection GetTeleportDirection()
    {
        return teleportDirection;
    }

    /// <summary>
    /// The creature whose containment room opens onto this node, or null.
    /// </summary>
    public CreatureModel connectedCreature;
}
