/*
 * Writes a debug log line each time its object becomes enabled.
 */
using UnityEngine;

public class EnableReporter : MonoBehaviour
{
    public void OnEnable() {
        Debug.Log("Enabled");
    }
}
