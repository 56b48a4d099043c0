// Stand-in for the CameraFilterPack distortion effects: camera components that hold their settings.
using UnityEngine;

public class CameraFilterPack_Distortion_ShockWaveManual : MonoBehaviour
{
    public float PosX = 0.5f;
    public float PosY = 0.5f;
    public float Value = 0.5f;
    public float Size = 1f;
}
