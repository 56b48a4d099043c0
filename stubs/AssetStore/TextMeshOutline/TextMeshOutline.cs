// Stand-in for TextMeshOutline (a community script): holds the outline colour of a TextMesh.
using UnityEngine;

public class TextMeshOutline : MonoBehaviour
{
    public Color outlineColor;
}
