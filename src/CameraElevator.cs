/*
 * The 2D prototype's elevator camera: zooms out while cameraZoomOut is set, up to maxSize. The
 * flags are shared: firstFlag while the first stretch of the ride is on, secondFlag for the second;
 * the cameraZoomEnd triggers clear cameraZoomOut and move from the first stretch to the second.
 */
using UnityEngine;

public class CameraElevator : MonoBehaviour
{
    public static bool cameraZoomOut = true;

    public static bool firstFlag = true;

    public static bool secondFlag;

    public Camera cam;

    public float zoomSpeed = 1f;

    public float maxSize = 10f;

    void Update()
    {
        if (!cameraZoomOut || cam == null)
        {
            return;
        }
        cam.orthographicSize = Mathf.Min(maxSize, cam.orthographicSize + zoomSpeed * Time.deltaTime);
    }
}
