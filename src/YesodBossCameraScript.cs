/*
 * Renders a UI camera into a screen-sized render texture, pixelates it with a filter added to that
 * camera, and shows the result through a RawImage. Init must run first: it wires the camera,
 * texture, filter and image together and starts the looping timer that Update samples the curves
 * against. OnResolutionChanged swaps the texture afterwards.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class YesodBossCameraScript : MonoBehaviour
{
    private const int xMin = 80;
    private const int xMax = 640;
    private const int yMin = 60;
    private const int yMax = 480;

    [SerializeField]
    public Camera camera;
    [SerializeField]
    public RawImage rawImage;
    [NonSerialized]
    public RenderTexture renderTexture;
    [NonSerialized]
    public CameraFilterPack_Pixel_Pixelisation filter;
    [NonSerialized]
    public Camera uiCam;
    public float animFreq = 10f;
    private UnscaledTimer _animControlTimer = new UnscaledTimer();
    [SerializeField]
    public AnimationCurve x_Curve;
    [SerializeField]
    public AnimationCurve y_Curve;

    private int x_Start = 160;
    private int y_Start = 240;
    private bool _init = false;

    /// <summary>
    /// 영상 출력을 갱신함 (해상도 변경)
    /// </summary>
    public void OnResolutionChanged()
    {
        // Needs Init to have run, since renderTexture and uiCam are set there. The old texture is
        // released and destroyed before the new one is built, and both the camera target and the
        // RawImage are repointed so neither keeps the destroyed one.
        this.renderTexture.Release();
        UnityEngine.Object.DestroyImmediate(this.renderTexture);
        GC.Collect();//메모리 관리용
        this.renderTexture = GenRenderTexture();
        this.uiCam.targetTexture = renderTexture;
        rawImage.texture = this.renderTexture;
    }

    private RenderTexture GenRenderTexture()
    {
        return new RenderTexture(Screen.width, Screen.height, 24);
    }

    private void Start()
    {
    }


    public void Init(Camera uiCam)
    {
        RenderTexture rt = GenRenderTexture();
        uiCam.targetTexture = rt;
        uiCam.clearFlags = CameraClearFlags.SolidColor;

        var filterGO = uiCam.gameObject;

        // Added to the camera's own GameObject so the pixelation acts on that camera's output.
        filter = filterGO.AddComponent<CameraFilterPack_Pixel_Pixelisation>();
        filter._Pixelisation = 2f;
        filter._SizeX = 0.6f;
        filter._SizeY = 1f;

        renderTexture = rt;
        this.uiCam = uiCam;
        rawImage.texture = rt;

        _init = true;
        _animControlTimer.StartTimer(animFreq);
    }

    private void Update()
    {
        if (!_init) return;

        var rate = _animControlTimer.Rate;

        float x1;
        float y1;

        x1 = this.x_Curve.Evaluate(rate);
        y1 = this.y_Curve.Evaluate(rate);
        
        if(_animControlTimer.RunTimer())
        {
            _animControlTimer.StartTimer(animFreq);
        }
    }
}
