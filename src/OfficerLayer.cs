using UnityEngine;

public class OfficerLayer : MonoBehaviour
{
    public static OfficerLayer currentLayer;
}
