// Stand-in for the CameraFilterPack image effects (an asset-store package): camera components that hold their settings.
using UnityEngine;

public class CameraFilterPack_Blur_Bloom : MonoBehaviour { public float Amount, Glow; }
public class CameraFilterPack_Blur_Blurry : MonoBehaviour { public float Amount; }
public class CameraFilterPack_Blur_Focus : MonoBehaviour { public float _Size, CenterX, CenterY, _Eyes; }
public class CameraFilterPack_Blur_Tilt_Shift : MonoBehaviour { public float Size; }
