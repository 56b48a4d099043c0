/*
 * A link between two map nodes that units walk along. type is "road" for a walk in the open,
 * "door" for a way into a room (units on it are hidden) and "elevator" for a ride between
 * departments. distance is the length of the link, the straight distance between its ends unless
 * the map gives one.
 */
public class MapEdge
{
    public MapNode node1;
    public MapNode node2;
    public string type;
    public float distance;

    public MapEdge(MapNode node1, MapNode node2, string type, float distance)
    {
        this.node1 = node1;
        this.node2 = node2;
        this.type = type;
        this.distance = distance;
    }

    /// <summary>
    /// The other end of the edge seen from node, or null when node is neither end.
    /// </summary>
    public MapNode ConnectedNode(MapNode node)
    {
        if (node == node1)
        {
            return node2;
        }
        if (node == node2)
        {
            return node1;
        }
        return null;
    }
}
