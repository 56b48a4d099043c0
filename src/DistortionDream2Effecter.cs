/*
 * Lowers the dream distortion from 100 toward 1 over four seconds and removes this component once
 * target is gone.
 */
using UnityEngine;

public class DistortionDream2Effecter : MonoBehaviour
{
    public CameraFilterPack_Distortion_Dream2 target;

    private float _elapsedTime;

    void Update()
    {
        if (target == null)
        {
            GameObject.DestroyImmediate(this);
            return;
        }

        this._elapsedTime += Time.deltaTime;

        if (this._elapsedTime > 3.99999f)
        {
            this._elapsedTime = 3.99999f;
        }

        // At 2 s, Distortion is 100 - 99 × 0.5 = 50.5.
        target.Distortion = 100 - 99 * (this._elapsedTime / 4f);
    }
}
