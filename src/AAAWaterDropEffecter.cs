/*
 * Eases the drop filter's distortion over half a second and removes this component once target is
 * gone.
 */
using UnityEngine;

public class AAAWaterDropEffecter : MonoBehaviour
{
    public CameraFilterPack_AAA_WaterDrop target;

    private float _elapsedTime;

    void Update()
    {
        if (target == null)
        {
            GameObject.DestroyImmediate(this);
            return;
        }

        this._elapsedTime += Time.deltaTime;

        if (this._elapsedTime > 0.5f)
        {
            this._elapsedTime = 0.5f;
        }

        // Distortion falls from 64 to 14 at 0.5 s, passing 39 at 0.25 s.
        target.Distortion = 64 - 100*this._elapsedTime;
    }
}
