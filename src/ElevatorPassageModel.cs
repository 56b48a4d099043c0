/*
 * An elevator of the map: the node its car stops at, where the car waits.
 */
using UnityEngine;

public class ElevatorPassageModel
{
    private MapNode node;

    public MapNode GetNode()
    {
        return node;
    }

    /// <summary>
    /// Where the car is: at its node.
    /// </summary>
    public Vector3 GetElevatorPosition()
    {
        return node.GetPosition();
    }
}
