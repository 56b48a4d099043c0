/*
 * Fades the broken-screen filter from 0.528 toward 0 over five seconds and removes this component
 * once target is gone.
 */
using UnityEngine;

public class BrokenScreenEffecter : MonoBehaviour
{
    public CameraFilterPack_Broken_Screen target;

    private float _elapsedTime;

    private float _lifetime = 5f;
    private float _value = 0.528f;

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

        // Fraction of the lifetime passed; at 2.5 s it is 0.5, which gives Fade 0.264.
        float curTime = this._elapsedTime / this._lifetime;
        float curValue = this._value - (this._value * curTime);

        target.Fade = curValue;
    }
}
