/*
 * Fades all four crack levels of the broken-glass filter together from 64 toward 0 over five
 * seconds, and removes this component once target is gone.
 */
using UnityEngine;

public class TVBrokenGlassEffecter : MonoBehaviour
{
    public CameraFilterPack_TV_BrokenGlass target;

    private float _elapsedTime;

    private float _lifetime = 5f;
    private float _value = 64f;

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
        float curValue = this._value - (this._value * curTime);

        // All four levels get the same value; at 1.25 s each is 64 - 64 × 0.25 = 48.
        target.Broken_Small = curValue;
        target.Broken_Medium = curValue;
        target.Broken_High = curValue;
        target.Broken_Big = curValue;
    }
}
