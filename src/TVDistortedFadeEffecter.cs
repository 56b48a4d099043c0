/*
 * Plays a half-second pulse on the filter that rises and then falls, and removes this component
 * once target is gone.
 */
using UnityEngine;

public class TVDistortedFadeEffecter : MonoBehaviour
{
    public CameraFilterPack_TV_Distorted target;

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

        // In the rise, distortion goes from 0 to 10 and RGB from -0.01 to 0.01. The fall mirrors
        // this back to 0 and -0.01, and the two halves meet at 0.25 s. At 0.125 s the values are 5
        // and 0.
        if (this._elapsedTime < 0.25f)
        {
            target.Distortion = this._elapsedTime * 40f;
            target.RGB = -0.01f + (this._elapsedTime / 12.5f);
        }
        else
        {
            target.Distortion = 10f - (this._elapsedTime - 0.25f) * 40f;
            target.RGB = 0.01f - (this._elapsedTime - 0.25f) / 12.5f;
        }
    }
}
