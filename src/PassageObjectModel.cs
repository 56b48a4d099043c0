/*
 * One space of the facility map (a department's main room, a work room, a hallway, an elevator
 * shaft or a containment room) with the nodes that stand in it. position is its centre; width and
 * height are its size and scaleFactor the size units are drawn at inside it. The department is kept
 * as its index string (Sefira.indexString), as GetSefiraName returns it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PassageObjectModel
{
    private string id;
    private string sefiraName;
    private List<MapNode> nodeList = new List<MapNode>();

    public PassageType type;
    public Vector3 position;
    public float width;
    public float height;
    public float scaleFactor = 1f;

    /// <summary>
    /// Inactive passages are left out of random destination picks.
    /// </summary>
    public bool isActivate = true;

    /// <summary>
    /// The middle node from left to right, set once the passage's nodes are loaded.
    /// </summary>
    public MapNode centerNode;

    public PassageObjectModel(string id, string sefiraName, PassageType type, Vector3 position)
    {
        this.id = id;
        this.sefiraName = sefiraName;
        this.type = type;
        this.position = position;
    }

    public string GetId()
    {
        return id;
    }

    public PassageType GetPassageType()
    {
        return type;
    }

    public string GetSefiraName()
    {
        return sefiraName;
    }

    public SefiraEnum GetSefiraEnum()
    {
        return SefiraName.GetSefiraEnum(sefiraName);
    }

    public Sefira GetSefira()
    {
        return SefiraManager.instance.GetSefira(sefiraName);
    }

    public bool IsIsolate()
    {
        return type == PassageType.ISOLATEROOM;
    }

    public float GetWidth()
    {
        return width;
    }

    public void AddNode(MapNode node)
    {
        nodeList.Add(node);
    }

    /// <summary>
    /// Sorts the nodes from left to right (bottom to top in a shaft) and takes the middle one as
    /// centerNode; MapGraph calls it after the passage's nodes are read.
    /// </summary>
    public void OnNodesLoaded()
    {
        nodeList.Sort(CompareByXThenY);
        centerNode = nodeList.Count > 0 ? nodeList[nodeList.Count / 2] : null;
    }

    private static int CompareByXThenY(MapNode a, MapNode b)
    {
        int result = MapNode.CompareByX(a, b);
        return result != 0 ? result : a.GetPosition().y.CompareTo(b.GetPosition().y);
    }

    /// <summary>
    /// A copy of the nodes, from left to right.
    /// </summary>
    public MapNode[] GetNodeList()
    {
        return nodeList.ToArray();
    }

    /// <summary>
    /// The leftmost node, or null for a passage without nodes.
    /// </summary>
    public MapNode GetLeft()
    {
        return nodeList.Count > 0 ? nodeList[0] : null;
    }

    /// <summary>
    /// The rightmost node, or null for a passage without nodes.
    /// </summary>
    public MapNode GetRight()
    {
        return nodeList.Count > 0 ? nodeList[nodeList.Count - 1] : null;
    }

    /// <summary>
    /// The x of the passage's left and right walls.
    /// </summary>
    public void GetVerticalRange(ref float left, ref float right)
    {
        left = position.x - width / 2f;
        right = position.x + width / 2f;
    }
}
