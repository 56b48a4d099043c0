using UnityEngine;

public class WorkerUnit : MonoBehaviour
{
}
