// Stand-in for the CameraFilterPack image effects (an asset-store package): camera components that hold their settings.
using UnityEngine;

/// <summary>
/// TV and noise filters keep only their settings; unlike the package's components, none alters the
/// camera's picture, so settings show nothing.
/// </summary>
public class CameraFilterPack_TV_80 : MonoBehaviour { public float Fade; }
public class CameraFilterPack_TV_ARCADE_2 : MonoBehaviour { public float Contrast; }
public class CameraFilterPack_TV_Artefact : MonoBehaviour { public float Fade; }
public class CameraFilterPack_TV_BrokenGlass : MonoBehaviour { public float Broken_Small, Broken_Medium, Broken_High, Broken_Big, LightReflect; }
public class CameraFilterPack_TV_CompressionFX : MonoBehaviour { public float Parasite; }
public class CameraFilterPack_TV_Distorted : MonoBehaviour { public float Distortion, RGB; }
public class CameraFilterPack_TV_Noise : MonoBehaviour { public float Fade; }
public class CameraFilterPack_TV_Old_Movie_2 : MonoBehaviour { public float FramePerSecond, Fade, Burn; }
public class CameraFilterPack_TV_Tiles : MonoBehaviour { }
public class CameraFilterPack_TV_VHS : MonoBehaviour { public float Cryptage, Parasite, Calibrage, WhiteParasite; }
public class CameraFilterPack_TV_VHS_Rewind : MonoBehaviour { public float Cryptage; }
public class CameraFilterPack_TV_Vignetting : MonoBehaviour { public float VignettingFull, VignettingDirt; }
public class CameraFilterPack_Noise_TV : MonoBehaviour { public float Fade; }
public class CameraFilterPack_Noise_TV_2 : MonoBehaviour { public float Fade, Fade_Distortion; }
