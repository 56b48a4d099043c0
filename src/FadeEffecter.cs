/*
 * Shows a panel of an image and text that fades its alpha in, stays for a while, then fades out
 * and deactivates. Enable activates the target at alpha 0 and restarts the display timer.
 * FixedUpdate advances whichever fade flag is set and calls Disable once the fade-in plus display
 * time has passed. FadeEffect ramps alpha linearly over its time, then calls EffectEnd, which
 * clears both flags and, after a fade-out, deactivates this object. ReEnable restarts the timer
 * and turns a running fade-out back into a fade-in.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeEffecter : MonoBehaviour
{
    public bool FadeIn = false;
    public bool FadeOut = false;

    private bool _fadeIn = false;
    private bool _fadeOut = false;
    [HideInInspector]
    public bool isDisplayed;

    public GameObject globalTarget;

    public Image bgTarget;
    public Text textTarget;

    public float totalTime = 7f;

    /// <summary>
    /// With the default totalTime of 7, fade-in and fade-out each take 2.1 seconds and the hold
    /// takes 2.8, so Disable fires 4.9 seconds after Enable.
    /// </summary>
    public float fadeInTime { get { return totalTime * 0.3f; } }
    public float fadeOutTIme { get { return totalTime * 0.3f; } }
    public float display { get { return totalTime * 0.4f; } }
    float totalDisplayTime { get { return fadeInTime + display; } }

    float elapsed = 0f;
    float displayElapsed = 0f;

    float currentAlpha = 0f;

    Color bgColor { get { return bgTarget.color; } set { bgTarget.color = value; } }
    Color textColor { get { return textTarget.color; } set { textTarget.color = value; } }

    public void Enable()
    {
        if (_fadeIn)
        {
            return;
        }

        if (FadeIn)
        {
            _fadeIn = true;
        }
        isDisplayed = true;

        globalTarget.SetActive(true);

        currentAlpha = 0f;
        Color bg = bgColor;
        Color text = textColor;
        bg.a = text.a = currentAlpha;
        bgColor = bg;
        textColor = text;

        displayElapsed = 0f;
        elapsed = 0f;
    }

    public void Disable()
    {
        // FixedUpdate calls Disable on every step after the display time until EffectEnd clears
        // isDisplayed, so this early return keeps the fade-out from restarting.
        if (_fadeOut)
        {
            return;
        }

        if (FadeOut)
        {
            _fadeOut = true;
        }
        
        elapsed = 0f;
    }

    public void ForceDisable()
    {
        globalTarget.SetActive(false);
    }

    public void FixedUpdate()
    {
        if (_fadeIn)
        {
            FadeEffect(true, fadeInTime);
        }
        
        if (_fadeOut)
        {
            FadeEffect(false, fadeOutTIme);
        }

        if(isDisplayed)
        {
            displayElapsed += Time.deltaTime;
            if(displayElapsed >= totalDisplayTime)
            {
                Disable();
            }
        }
    }

    public void ReEnable()
    {
        displayElapsed = 0f;
        if(_fadeOut)
        {
            _fadeOut = false;
            _fadeIn = true;
            elapsed = currentAlpha * fadeInTime;
        }
    }

    public void FadeEffect(bool isFadeIn, float maxTime)
    {
        bool endCheck = false;
        elapsed += Time.deltaTime;
        Color bg = bgColor;
        Color text = textColor;
        if (elapsed >= maxTime)
        {
            endCheck = true;
            if (isFadeIn)
            {
                currentAlpha = 1f;
            }
            else
            {
                currentAlpha = 0f;
            }
        }
        else
        {
            if (isFadeIn)
            {
                currentAlpha = elapsed / maxTime;
            }
            else
            {
                // Example: maxTime 2.1 and elapsed 0.7 give an alpha of 1 - 0.333 = 0.667.
                currentAlpha = 1f - (elapsed / maxTime);
            }
        }

        bg.a = text.a = currentAlpha;

        bgColor = bg;
        textColor = text;

        if (endCheck)
        {
            elapsed = 0f;
            EffectEnd();
        }
    }

    public void EffectEnd()
    {
        if (_fadeOut)
        {
            gameObject.SetActive(false);
            isDisplayed = false;
        }
        _fadeIn = false;
        _fadeOut = false;
    }
}
