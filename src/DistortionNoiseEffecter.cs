/*
 * Fades noise distortion from _value to 0 over _lifetime seconds and removes this component once
 * target is gone.
 */
using UnityEngine;

public class DistortionNoiseEffecter : MonoBehaviour
{
    public CameraFilterPack_Distortion_Noise target;

    private float _elapsedTime;

    private float _lifetime = 5f;

    private float _value = 3f;

    void Update()
    {
        if (target == null)
        {
            GameObject.DestroyImmediate(this);
            return;
        }

        this._elapsedTime += Time.deltaTime;

        if (this._elapsedTime > this._lifetime - 0.00000001f)
        {
            this._elapsedTime = this._lifetime - 0.00000001f;
        }

        float curTime = this._elapsedTime / this._lifetime;
        // At 2.5 s, the value is 3 - 3 × 0.5 = 1.5.
        float curValue = this._value - (this._value * curTime);

        target.Distortion = curValue;
    }
}
