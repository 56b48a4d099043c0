/*
 * Raises bloom glow from 0 to 1 over one second, then holds it, and destroys this component once
 * target is gone.
 */
using UnityEngine;

public class BlurBloomEffecter : MonoBehaviour
{
    public CameraFilterPack_Blur_Bloom target;

    private float _elapsedTime;

	void Update ()
    {
        if (target == null)
        {
            GameObject.DestroyImmediate(this);
            return;
        }

        this._elapsedTime += Time.deltaTime;

        if (this._elapsedTime > 1f)
        {
            this._elapsedTime = 1f;
        }

        target.Glow = this._elapsedTime;
	}
}
