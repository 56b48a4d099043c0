/*
 * Shrinks the focus blur size over three seconds and removes this component once target is gone.
 */
using UnityEngine;

public class BlurFocusEffecter : MonoBehaviour
{
    public CameraFilterPack_Blur_Focus target;

    private float _elapsedTime;

    private float _lifetime = 3f;
    private float _value = 6.74f;

    void Update()
    {
        if (target == null)
        {
            GameObject.DestroyImmediate(this);
            return;
        }

        this._elapsedTime += Time.deltaTime;

        if (this._elapsedTime > this._lifetime - 0.000001f)
        {
            this._elapsedTime = this._lifetime - 0.000001f;
        }

        float curTime = this._elapsedTime / this._lifetime;
        float curValue = this._value - (this._value * curTime);

        // Size runs from 7.0 at the start to about 0.26 at the end; at 1.5 s it is 3.37 + 0.26 =
        // 3.63.
        target._Size = curValue + 0.26f;
    }
}
