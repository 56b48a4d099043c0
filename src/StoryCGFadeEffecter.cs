/*
 * Shows story CG images on two UI layers: backImage holds the settled picture and frontImage fades
 * or blinks over it. ChangeCG loads a sprite and then places it at once, starts a blink, or starts
 * a one-second fade-in that crossfades over the old picture. RemoveCG fades the current picture
 * out. Update advances whichever transition is active and calls FadeEnd to settle the layers, and
 * each loaded sprite is remembered so UnloadResrouces can free them together.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public enum StoryCGFadeEffect
{
    BLINK =0,
    FADE,
    CLOCK,
    HORIZON,
    VERTICAL,
    NONE,
    DEFAULT,
}
public class StoryCGFadeEffecter : MonoBehaviour
{

    public Image frontImage;
    public Image backImage;

    private bool _fadeIn = false;
    private bool _fadeOut = false;
    private float _fadeProgress = 0f;

    private bool _blinking = false;
    private int _blinkCount = 0;
    private Timer _blinkOnTimer = new Timer();
    private Timer _blinkOffTimer = new Timer();

    /// <summary>
    /// Holds each non-null sprite ChangeCG has loaded, kept until UnloadResrouces frees them.
    /// </summary>
    HashSet<Sprite> _usedSprites;

    [Header("Matrials")]
    public Material clockMat;
    public Material upDownMat;

    public delegate void FadeEndEventListener();

    void Awake()
    {
        _usedSprites = new HashSet<Sprite>();
    }

    // Update is called once per frame
    void Update()
    {

        // A fade takes precedence over blinking in the same frame.
        if (_fadeIn || _fadeOut)
        {
            Color backColor = frontImage.color;

            if (_fadeIn)
            {
                backColor.a = _fadeProgress;
            }
            else
            {
                backColor.a = 1f - _fadeProgress;
            }
            frontImage.color = backColor;
            // Progress rises by frame time, so a fade lasts about one second; the alpha set this
            // frame uses the value from before the increase.
            _fadeProgress += Time.deltaTime;

            if (_fadeProgress >= 1f)
            {
                FadeEnd();
            }
        }
        else if (_blinking)
        {
            // Blink cycle: frontImage shows when the on-timer fires and hides when the 0.08 s
            // off-timer fires.
            if (_blinkOnTimer.RunTimer())
            {
                frontImage.gameObject.SetActive(true);
                _blinkOffTimer.StartTimer(0.08f);
            }
            else if (_blinkOffTimer.RunTimer())
            {
                frontImage.gameObject.SetActive(false);
                // _blinkCount starts at 0, so the first hide already drops it below 1. That
                // schedules a 1.5 to 2 s pause with a fresh count of 1 to 3, since integer
                // Random.Range excludes 4. Otherwise the next flash follows 0.15 to 0.3 s later.
                if (--_blinkCount <= 0)
                {
                    _blinkOnTimer.StartTimer(Random.Range(1.5f, 2f));
                    _blinkCount = Random.Range(1, 4);
                }
                else
                {
                    _blinkOnTimer.StartTimer(Random.Range(0.15f, 0.3f));
                }
            }
        }
    }

    public void UnloadResrouces()
    {
        frontImage.sprite = null;
        backImage.sprite = null;
        frontImage.gameObject.SetActive(false);
        backImage.gameObject.SetActive(false);

        foreach(var spr in _usedSprites)
        {
            Resources.UnloadAsset(spr);
        }

        _usedSprites.Clear();
    }

    private void FadeEnd()
    {
        // A finished fade-in hands the sprite and position to backImage and clears frontImage,
        // which leaves the new picture settled.
        if (_fadeIn)
        {
            backImage.sprite = frontImage.sprite;
            backImage.gameObject.SetActive(true);
            backImage.transform.localPosition = frontImage.transform.localPosition;
            frontImage.gameObject.SetActive(false);
            frontImage.sprite = null;
            _fadeIn = false;
        }
        else if (_fadeOut)
        {
            backImage.gameObject.SetActive(false);
            backImage.sprite = null;
            frontImage.gameObject.SetActive(false);
            frontImage.sprite = null;
            _fadeOut = false;
        }
    }

    public void RemoveCG(StoryCGFadeEffect effect)
    {
        if(_blinking)
        {
            _blinking = false;
            _blinkOffTimer.StopTimer();
            _blinkOnTimer.StopTimer();
            frontImage.gameObject.SetActive(false);
        }

        if (effect == StoryCGFadeEffect.NONE)
        {
            // Any running fade is completed first, then both layers are cleared at once.
            if (_fadeIn || _fadeOut)
            {
                FadeEnd();
            }
            backImage.gameObject.SetActive(false);
            backImage.sprite = null;
            frontImage.gameObject.SetActive(false);
            frontImage.sprite = null;
            _fadeOut = false;
            return;
        }

        if (_fadeOut)
        {
            //do not apply fadeOut effect twice
            return;
        }
        

        // During a fade-in, the incoming sprite is the one faded out; otherwise there is nothing
        // to remove unless backImage is showing.
        if (_fadeIn)
        {
            backImage.sprite = frontImage.sprite;
            
        }
        else
        {
            if (!backImage.gameObject.activeSelf)
                return;
        }

        // The settled picture moves to frontImage at full opacity so Update can lower its alpha
        // from 1 to 0.
        frontImage.sprite = backImage.sprite;
        frontImage.gameObject.SetActive(true);
        backImage.gameObject.SetActive(false);
        backImage.sprite = null;

        frontImage.color = new Color(1f, 1f, 1f, 1f);

        // FADE uses no material, HORIZON uses the up-down material, and every other effect uses
        // the clock material.
        if (effect == StoryCGFadeEffect.FADE)
        {
            frontImage.material = null;
        }
        else if (effect == StoryCGFadeEffect.HORIZON)
        {
            frontImage.material = upDownMat;
        }
        else
        {
            frontImage.material = clockMat;
        }
        _fadeIn = false;
        _fadeOut = true;
        _fadeProgress = 0f;
    }

    public void ChangeCG(string spriteSrc, StoryCGFadeEffect effect, float posY)
    {
        Sprite s = Resources.Load<Sprite>("Sprites/Story/" + spriteSrc);

        // A missing resource gives null, which is not recorded but is still assigned as the sprite
        // below.
        if (s != null && !_usedSprites.Contains(s))
        {
            _usedSprites.Add(s);
        }

        if (effect == StoryCGFadeEffect.NONE)
        {
            if (_fadeIn || _fadeOut)
            {
                FadeEnd();
            }
            _blinking = false;
            backImage.sprite = s;
            backImage.color = Color.white;
            backImage.gameObject.SetActive(true);
            backImage.transform.localPosition = new Vector3(0, posY, 0);

            frontImage.gameObject.SetActive(false);
            frontImage.sprite = null;
            return;
        }
        else if (effect == StoryCGFadeEffect.BLINK)
		{
            if (_fadeIn || _fadeOut)
            {
                FadeEnd();
            }
            frontImage.transform.localPosition = new Vector3(0, posY, 0);
            frontImage.sprite = s;
            frontImage.color = Color.white;
            
            _blinking = true;
            _blinkOnTimer.StartTimer(0.1f);

            return;
		}

        _blinking = false;
        frontImage.sprite = s;
        // The sprite starts transparent so the fade-in raises alpha from 0 to 1 while the old
        // picture stays visible underneath.
        frontImage.color = new Color(1f, 1f, 1f, 0f);


        if (effect == StoryCGFadeEffect.FADE)
        {
            frontImage.material = null;
        }
        else if (effect == StoryCGFadeEffect.HORIZON)
        {
            frontImage.material = upDownMat;
        }
        else
        {
            frontImage.material = clockMat;
        }

        frontImage.gameObject.SetActive(true);
        frontImage.transform.localPosition = new Vector3(0, posY, 0);
        _fadeIn = true;
        _fadeOut = false;
        _fadeProgress = 0f;
    }
}
