// Stand-in for the CameraFilterPack image effects (an asset-store package): camera components that hold their settings.
using UnityEngine;

/// <summary>
/// Distortion filters only hold settings here; the package's filters also reshape the camera image.
/// </summary>
public class CameraFilterPack_Distortion_Dream : MonoBehaviour { public float Distortion; }
public class CameraFilterPack_Distortion_Dream2 : MonoBehaviour { public float Distortion, Speed; }
public class CameraFilterPack_Distortion_Flag : MonoBehaviour { public float Distortion; }
public class CameraFilterPack_Distortion_Heat : MonoBehaviour { public float Distortion; }
public class CameraFilterPack_Distortion_Noise : MonoBehaviour { public float Distortion; }
public class CameraFilterPack_Distortion_ShockWave : MonoBehaviour { public float PosX, PosY, Speed; }
public class CameraFilterPack_Distortion_ShockWaveManual : MonoBehaviour { public float Value; }
public class CameraFilterPack_Distortion_Water_Drop : MonoBehaviour { public float WaveIntensity, NumberOfWaves; }
