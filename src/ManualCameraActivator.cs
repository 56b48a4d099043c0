/*
 * Hands this object's camera to the manual's root canvas on start, so the manual canvas renders
 * through it.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ManualCameraActivator : MonoBehaviour
{
    private Camera cam
    {
        get
        {
            return GetComponent<Camera>();
        }
    }
    
    void Start()
    {
        ManualUI.Instance.rootCanvas.worldCamera = cam;

    }

    void Update()
    {

    }
}
