using UnityEngine;

public class CreatureLayer : MonoBehaviour
{
    public static CreatureLayer currentLayer;
}
