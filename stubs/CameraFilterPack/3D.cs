// Stand-in for the CameraFilterPack image effects (an asset-store package): camera components that hold their settings.
using UnityEngine;

public class CameraFilterPack_3D_Computer : MonoBehaviour { public float MatrixSpeed, MatrixSize, Fade; }
public class CameraFilterPack_3D_Matrix : MonoBehaviour
{
    public float MatrixSpeed, MatrixSize, Fade;
    public Color _MatrixColor;
}
