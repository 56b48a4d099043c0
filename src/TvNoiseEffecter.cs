/*
 * Fades TV noise in from 0 to 0.5 over five seconds, then holds it, and removes this component
 * once target is gone.
 */
using UnityEngine;

public class TvNoiseEffecter : MonoBehaviour
{
    public CameraFilterPack_TV_Noise target;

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

        // At 2.5 s, Fade is 0.5 × 0.5 = 0.25.
        target.Fade = this._elapsedTime / this._lifetime * 0.5f;
    }
}
