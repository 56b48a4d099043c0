/*
 * Shows one advisor message popup with a portrait, a tinted frame and text. Awake starts a
 * ten-second timer on fixed update that calls FadeOut, and OnDestroy stops it. The popup never
 * catches pointer raycasts, so clicks pass through to what lies under it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConversationUI : MonoBehaviour, ICanvasRaycastFilter
{
    public Image FrameOutter;
    public Image FrameInner;
    public Image FrameSide;
    public Image FrameBG;
    public Image PortraitBG;
    public Image Portrait;
    public Text InnerText;
    private AutoTimer _destroyTimer = new AutoTimer();

    void Awake()
    {
        _destroyTimer.Init();
        // Starts counting as soon as the object wakes, before InitUI fills the content.
        _destroyTimer.StartTimer(10f, FadeOut, false, AutoTimer.UpdateMode.FIXEDUPDATE);
    }

    void OnDestroy()
    {
        _destroyTimer.StopTimer();
        _destroyTimer = null;
    }

    /// <summary>
    /// Always rejecting the hit makes every graphic of the popup transparent to pointer events.
    /// </summary>
    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        return false;
    }

    public void InitUI(Sprite s, Color c, string d)
    {
        Portrait.sprite = s;
        Color bgcolor = c;
        // The portrait background uses the frame color at alpha 0.1 as a faint tint.
        bgcolor.a = 0.1f;
        PortraitBG.color = bgcolor;
        FrameInner.color = c;
        FrameOutter.color = c;
        FrameSide.color = c;
        InnerText.text = d;
    }

    public void FadeOut()
    {
        if(this.gameObject == null)
        {
            return;
        }

        // All parts fade to zero alpha over one second, ignoring time scale; the object itself is
        // left in place.
        float fadeTime = 1f;

        Portrait.CrossFadeAlpha(0, fadeTime, true);
        PortraitBG.CrossFadeAlpha(0, fadeTime, true);
        FrameInner.CrossFadeAlpha(0, fadeTime, true);
        FrameOutter.CrossFadeAlpha(0, fadeTime, true);
        FrameSide.CrossFadeAlpha(0, fadeTime, true);
        InnerText.CrossFadeAlpha(0, fadeTime, true);
        FrameBG.CrossFadeAlpha(0, fadeTime, true);
    }
}
