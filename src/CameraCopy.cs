/*
 * Each frame copies the reference camera's orthographic size onto the copied camera.
 */
using UnityEngine;

public class CameraCopy : MonoBehaviour
{
    public Camera refCamera;
    public Camera copiedCamera;
    private void Update()
    {
        copiedCamera.orthographicSize = refCamera.orthographicSize;
    }
}
