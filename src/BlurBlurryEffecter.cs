/*
 * Fades the blur amount from 8.8 toward 0 over _lifetime seconds and removes this component once
 * target is gone.
 */
using UnityEngine;

public class BlurBlurryEffecter : MonoBehaviour
{
    public CameraFilterPack_Blur_Blurry target;

    private float _elapsedTime;
    private float _lifetime = 2f;

    void Update()
    {
        if (target == null)
        {
            GameObject.DestroyImmediate(this);
            return;
        }

        this._elapsedTime += Time.deltaTime;

        if (this._elapsedTime > _lifetime - 0.00000001f)
        {
            this._elapsedTime = _lifetime - 0.00000001f;
        }

        // Fraction of the lifetime passed; at 1 s, curTime is 0.5 and Amount is 4.4.
        float curTime = this._elapsedTime / this._lifetime;
        

        target.Amount = 8.8f - (8.8f * curTime);
    }
}
