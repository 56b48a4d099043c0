// Stand-in for the CameraFilterPack image effects (an asset-store package): camera components that hold their settings.
using UnityEngine;

public class CameraFilterPack_Color_GrayScale : MonoBehaviour { }
public class CameraFilterPack_Color_Sepia : MonoBehaviour { public bool blink; }
public class CameraFilterPack_Colors_Brightness : MonoBehaviour { public float _Brightness = 1f; }
public class CameraFilterPack_Gradients_FireGradient : MonoBehaviour { public float Fade, Switch; }
public class CameraFilterPack_Vision_Rainbow : MonoBehaviour { }
