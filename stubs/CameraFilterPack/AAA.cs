// Stand-in for the CameraFilterPack image effects (an asset-store package): camera components that hold their settings.
using UnityEngine;

public class CameraFilterPack_AAA_Blood : MonoBehaviour { public float Blood4; }
public class CameraFilterPack_AAA_Blood_Hit : MonoBehaviour { public float Blood_Hit_Left, Blood_Hit_Up, Blood_Hit_Down, Blood_Hit_Full_2, LightReflect; }
public class CameraFilterPack_AAA_SuperComputer : MonoBehaviour
{
    public float _AlphaHexa, _SpotSize, Radius, ShapeFormula, Shape, _BorderSize;
    public Color _BorderColor;
}
public class CameraFilterPack_AAA_SuperHexagon : MonoBehaviour { public float _AlphaHexa, HexaSize, _SpotSize, Radius; }
public class CameraFilterPack_AAA_WaterDrop : MonoBehaviour { public float Distortion; }
