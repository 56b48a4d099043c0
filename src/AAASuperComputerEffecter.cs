/*
 * Animates the filter for three seconds, then holds the final values, and destroys only this
 * component once target is gone.
 */
using UnityEngine;

public class AAASuperComputerEffecter : MonoBehaviour
{
    public CameraFilterPack_AAA_SuperComputer target;

    private float _elapsedTime;

    void Update()
    {
        if (target == null)
        {
            GameObject.DestroyImmediate(this);
            return;
        }

        this._elapsedTime += Time.deltaTime;

        if (this._elapsedTime > 3f)
        {
            this._elapsedTime = 3f;
        }

        target._AlphaHexa = this._elapsedTime;
        // At 1.5 s, alpha is 1.5, spot size 1.25 and radius 0.385; spot size and radius reach 0 at
        // 3 s.
        target._SpotSize = 2.5f * (1 - (this._elapsedTime / 3f));
        target.Radius = 0.77f * (1 - (this._elapsedTime / 3f));
    }
}
