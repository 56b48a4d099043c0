/*
 * Raises heat distortion from 4 as time approaches _lifetime, then holds it, and removes this
 * component once target is gone.
 */
using UnityEngine;

public class DistortionHeatEffecter : MonoBehaviour
{
    public CameraFilterPack_Distortion_Heat target;

    private float _elapsedTime;

    private float _lifetime = 2.4f;

	void Update ()
    {
        if (target == null)
        {
            GameObject.DestroyImmediate(this);
            return;
        }

        this._elapsedTime += Time.deltaTime;

        // Clamping just below _lifetime keeps the divisor above zero; at 1.2 s, Distortion is 4 /
        // 0.5 = 8.
        if (this._elapsedTime > this._lifetime - 0.000001f)
        {
            this._elapsedTime = this._lifetime - 0.000001f;
        }

        target.Distortion = 4 / (1 - this._elapsedTime / this._lifetime);
	}
}
