/*
 * One space of the facility map (a department's main room, a work room, a hallway, an elevator
 * shaft or a containment room) with the nodes that stand in it. position is its centre; width and
 * height are its size and scaleFactor the size units are drawn at inside it. The department is kept
 * as its index string (Sefira.indexString), as GetSefiraName returns it. The passage also lists the
 * units standing in it (entered) and those removed while in it (deleted).
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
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

    private List<MovableObjectNode> enteredList = new List<MovableObjectNode>();
    private List<MovableObjectNode> deletedList = new List<MovableObjectNode>();

    /// <summary>
    /// Lists a unit that came in; MovableObjectNode calls it.
    /// </summary>
    public void EnterUnit(MovableObjectNode node)
    {
        deletedList.Remove(node);
        if (!enteredList.Contains(node))
        {
            enteredList.Add(node);
        }
    }

    /// <summary>
    /// Takes a unit off the list; deleted marks one that was removed here (a unit that died or
    /// left the map) rather than one that walked out, and keeps it among the deleted units.
    /// </summary>
    public void ExitUnit(MovableObjectNode node, bool deleted)
    {
        enteredList.Remove(node);
        if (deleted && !deletedList.Contains(node))
        {
            deletedList.Add(node);
        }
    }

    /// <summary>
    /// Forgets every unit, at the end of a day.
    /// </summary>
    public void ClearUnits()
    {
        enteredList.Clear();
        deletedList.Clear();
    }

    public ReadOnlyCollection<MovableObjectNode> GetEnteredTargets()
    {
        return enteredList.AsReadOnly();
    }

    /// <summary>
    /// The units in the passage other than self.
    /// </summary>
    public MovableObjectNode[] GetEnteredTargets(MovableObjectNode self)
    {
        List<MovableObjectNode> list = new List<MovableObjectNode>(enteredList);
        list.Remove(self);
        return list.ToArray();
    }

    public MovableObjectNode[] GetEnteredTargetsAsArray()
    {
        return enteredList.ToArray();
    }

    public MovableObjectNode[] GetDeletedUnits()
    {
        return deletedList.ToArray();
    }

    /// <summary>
    /// Forgets a deleted unit (a body that was taken away).
    /// </summary>
    public void RemoveDeletedUnit(MovableObjectNode node)
    {
        deletedList.Remove(node);
    }

    /// <summary>
    /// Whether a unit other than self stands in the passage.
    /// </summary>
    public bool isAreaHasOtherMov(MovableObjectNode self)
    {
        foreach (MovableObjectNode node in enteredList)
        {
            if (node != self)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A marker on a random node of the passage, or null for a passage without nodes.
    /// </summary>
    public MovableObjectNode GetRandomMovableNode()
    {
        if (nodeList.Count == 0)
        {
            return null;
        }
        MovableObjectNode node = new MovableObjectNode(false);
        node.SetCurrentNode(nodeList[Random.Range(0, nodeList.Count)]);
        return node;
    }
}
