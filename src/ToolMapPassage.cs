/*
 * A passage of the map editing tool: the passage view it places, which ToolMapRoot shows or hides
 * in the editor with its showPassagePreb switch.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ToolMapPassage : MonoBehaviour
{
    public PassageObject passageObject;
}
