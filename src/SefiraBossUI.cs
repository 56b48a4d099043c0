/*
 * The screen layer of the core suppressions: canvas holds the bosses' lines (SefiraBossDescUI),
 * finishCanvas the lines of a suppression's end, and the UI camera may carry the screen filter a
 * boss turns on or off (GetUICamFilter). GetRatio is the part of the canvas where lines may show,
 * as ratios from the centre (-1 to 1). Instance is the scene's object.
 */
using UnityEngine;

public class SefiraBossUI : MonoBehaviour
{
    [System.Serializable]
    public class PositionRatio
    {
        public float xRatioMin = -0.8f;
        public float xRatioMax = 0.8f;
        public float yRatioMin = -0.8f;
        public float yRatioMax = 0.8f;

        public PositionRatio()
        {
        }

        public PositionRatio(float xMin, float xMax, float yMin, float yMax)
        {
            xRatioMin = xMin;
            xRatioMax = xMax;
            yRatioMin = yMin;
            yRatioMax = yMax;
        }
    }

    private static SefiraBossUI _instance;

    public static SefiraBossUI Instance
    {
        get { return _instance; }
    }

    public static PositionRatio DefaultRatio
    {
        get { return new PositionRatio(); }
    }

    public Canvas canvas;
    public Canvas finishCanvas;
    public Camera uiCamera;
    public PositionRatio ratio = new PositionRatio();
    public AnimationCurve ketherWhiteGlowCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public PositionRatio GetRatio()
    {
        return new PositionRatio(ratio.xRatioMin, ratio.xRatioMax, ratio.yRatioMin, ratio.yRatioMax);
    }

    /// <summary>
    /// The screen filter of the UI camera. Null without a UI camera or filter.
    /// </summary>
    public CameraFilterPack_AAA_SuperComputer GetUICamFilter(bool add)
    {
        if (uiCamera == null)
        {
            return null;
        }
        return uiCamera.GetComponent<CameraFilterPack_AAA_SuperComputer>();
    }
}
