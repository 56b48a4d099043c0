/*
 * Drives the hexagon filter from elapsed time, clamped at three seconds, and destroys only this
 * component once target is gone.
 */
using UnityEngine;

public class AAASuperHexagonEffecter : MonoBehaviour
{
    public CameraFilterPack_AAA_SuperHexagon target;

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
        // Hexagon size grows from 0 to 10; at 1.5 s it is 5, with spot size 1.25 and radius 0.125.
        target.HexaSize = this._elapsedTime * 10/3f;

        target._SpotSize = 2.5f * (1 - (this._elapsedTime / 3f));
        target.Radius = 0.25f * (1 - (this._elapsedTime / 3f));
    }
}
