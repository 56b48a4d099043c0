/*
 * Describes one UI screen effect as serialized data and also drives it. Init loads either one
 * sprite or a frame sequence from Resources and binds the target image. StartEffect sets the
 * display time and calls Enable, which restarts the AutoTimer in fixed-update mode, passing Update
 * as the per-tick method and Disable as the end method, and switches on an animator flag. Disable
 * stops the timer, signals the animator and reports the end to UIEffectManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ScreenEffectModule {
    public string name;
    public long id;

    private AutoTimer timer = new AutoTimer();

    public UIEffectType effectType;
    public bool shouldLoad = true;
    public string SpriteSrc;
    public float defaultDisplayTime;

    public bool hasSequence;

    private List<Sprite> spriteList;
    private Sprite currentSprite;

    private float displayTime;
    public bool useDefaultAnim = true;
    public bool hasAnim;
    [HideInInspector]
    public Animator anim;
    public string AnimParam;

    public int fps = 30;
    private float fpsElapsed;

    private Image displayedImage;
    private bool _sequenceChanged = false;
    /// <summary>
    /// Always reads false when hasSequence is off. Update sets it true on each frame change, and
    /// callers may clear it.
    /// </summary>
    public bool sequenceChanged
    {
        get
        {
            if (!hasSequence) return false;

            return _sequenceChanged;
        }
        set
        {
            _sequenceChanged = value;
        }
    }
    private AutoTimer.TargetMethod del;
    private AutoTimer.TargetMethod updateCalled;

    /// <summary>
    /// Seconds per frame. It is zero when fps is zero so that no division by zero occurs; 30 fps
    /// gives about 0.033 s.
    /// </summary>
    private float fpsTotal
    {
        get {
            if(fps == 0) return 0;

            return 1f/fps;
        }
    }

    public Sprite CurrentSprite {
        get => currentSprite;
    }
    
    /// <summary>
    /// Must run before Enable, because it builds the timer delegates and sets displayedImage. The
    /// sequence path needs at least one sprite under SpriteSrc.
    /// </summary>
    public virtual void Init(Image SpriteDisplayedImage) {
        del = new AutoTimer.TargetMethod(this.Disable);
        updateCalled = new AutoTimer.TargetMethod(this.Update);
        displayedImage = SpriteDisplayedImage;
        if (shouldLoad == true) {
            if (hasSequence == true) {
                var sl = Resources.LoadAll<Sprite>(SpriteSrc);
                spriteList = new List<Sprite>(sl);
                currentSprite = spriteList[0];
                return;
            }
            currentSprite = Resources.Load<Sprite>(SpriteSrc);
        }
    }

    //@brief default displayTime으로 이펙트 출력.
    public virtual void StartEffect() {
        displayTime = defaultDisplayTime;
        Enable();
    }

    //@brief 지정한 displayTime으로 이펙트 출력.
    public virtual void StartEffect(float time) {
        displayTime = time;
        Enable();
    }

    public virtual void Enable() {
        timer.Init();
        timer.StartTimer(displayTime, del, updateCalled, AutoTimer.UpdateMode.FIXEDUPDATE);
        displayedImage.sprite = currentSprite;
        if (hasAnim == true) {
            // With the default animation, the parameter comes from effectType, and DISPLAY sets
            // none. Otherwise AnimParam is used as given.
            if(useDefaultAnim == true && GetAnimParam() != string.Empty)
            {
                anim.SetBool(GetAnimParam(), true);
            }
            else if (useDefaultAnim == false)
            {
                anim.SetBool(AnimParam, true);
            }
        }
    }

    public virtual void Update() {
        if (hasSequence == true) {
            if(fps == 0) return;

            fpsElapsed += Time.deltaTime;
            if (fpsElapsed >= fpsTotal) {
                // Resetting to zero instead of subtracting drops leftover time, so frames may lag
                // behind fps but never skip. Frames wrap around: with four sprites, index 3 goes
                // back to 0.
                fpsElapsed = 0;
                currentSprite = spriteList[(spriteList.IndexOf(currentSprite) + 1) % spriteList.Count];
                displayedImage.sprite = currentSprite;
                _sequenceChanged = true;
            }
        }
    }

    public virtual void AnimBoolMessage(string target, bool state) {
        if(hasAnim == false)
            return;
        anim.SetBool(target, state);
    }

    public virtual void Disable() {
        timer.OnDestroy();
        if (hasAnim == true) {
            anim.SetBool("Terminal", true);
            // Because anim is cleared here, it must be assigned again before the next Enable when
            // hasAnim is set.
            anim = null;
        }
        
        fpsElapsed = 0;
        UIEffectManager.instance.EndEffect(effectType);
    }

    string GetAnimParam() {
        switch(effectType) {
            case UIEffectType.DISPLAY:
                return string.Empty;
            case UIEffectType.FADE:
                return "fade";
            case UIEffectType.FLASH:
                return "flash";
            default:
                return string.Empty;
        }
    }
}
