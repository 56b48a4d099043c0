// Stand-in for the CameraFilterPack image effects (an asset-store package): camera components that hold their settings.
using UnityEngine;

/// <summary>
/// These filters only hold fields; the package's components also render their effect over the
/// camera.
/// </summary>
public class CameraFilterPack_FX_Drunk : MonoBehaviour { public float Speed, Wavy, ChangeRed, ColoredSaturate, ColoredChange, Fade; }
public class CameraFilterPack_FX_EarthQuake : MonoBehaviour { public float Speed, X, Y; }
public class CameraFilterPack_FX_Glitch3 : MonoBehaviour { public float _Glitch, _Noise; }
public class CameraFilterPack_Glitch_Mozaic : MonoBehaviour { public float Intensity; }
public class CameraFilterPack_Broken_Screen : MonoBehaviour { public float Fade; }
public class CameraFilterPack_Glow_Glow_Color : MonoBehaviour { public float Intensity, Precision, Threshold; }
public class CameraFilterPack_Light_Water : MonoBehaviour { public float Size, Alpha, Distance, Speed; }
public class CameraFilterPack_Oculus_NightVision3 : MonoBehaviour { public float Greenness; }
public class CameraFilterPack_Pixel_Pixelisation : MonoBehaviour { public float _Pixelisation, _SizeX, _SizeY; }
