/*
 * A node of the map editing tool's graph: a scene object whose position is the node's; ToolMapEdge
 * draws the links between two of them.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ToolMapNode : MonoBehaviour
{
}
