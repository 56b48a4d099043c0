using UnityEngine;

public class AgentLayer : MonoBehaviour
{
    public static AgentLayer currentLayer;
}
