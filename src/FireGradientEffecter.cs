/*
 * Fades the fire gradient in from 0 to 1 over five seconds, then holds it, and removes this
 * component once target is gone.
 */
using UnityEngine;

public class FireGradientEffecter : MonoBehaviour
{
    public CameraFilterPack_Gradients_FireGradient target;

    private float _elapsedTime;

    private float _value = 0f;

    private float _lifetime = 5f;

    void Update()
    {
        if (target == null)
        {
            GameObject.DestroyImmediate(this);
            return;
        }

        this._elapsedTime += Time.deltaTime;

        if (this._elapsedTime > this._lifetime)
        {
            this._elapsedTime = this._lifetime;
        }

        // At 2.5 s, Fade is 0.5.
        target.Fade = this._elapsedTime / this._lifetime;
    }
}
