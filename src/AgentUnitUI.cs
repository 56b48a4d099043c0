using UnityEngine;

public class AgentUnitUI : MonoBehaviour
{
}
