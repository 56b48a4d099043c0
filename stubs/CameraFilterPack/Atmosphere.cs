// Stand-in for the CameraFilterPack image effects (an asset-store package): camera components that hold their settings.
using UnityEngine;

public class CameraFilterPack_Atmosphere_Rain : MonoBehaviour { public float Fade, Intensity, DirectionX, Size, Speed, Distortion; }
public class CameraFilterPack_Atmosphere_Rain_Pro_3D : MonoBehaviour { public float Size, Speed, Distortion; }
public class CameraFilterPack_Blizzard : MonoBehaviour { public float _Speed, _Size, _Fade; }
