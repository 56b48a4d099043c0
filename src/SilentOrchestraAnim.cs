/*
 * Runs the Silent Orchestra's staged show: a curtain, a conductor, singers that appear one at a
 * time, a growing and rotating range effect, and a caption that fades in, holds and fades out. The
 * logic calls SetScript first, then drives the show through SetAppearAnim, StartConductor,
 * InvokeActivate, InvokeFinale and SetUIText. Animation events return through the two OnCalled
 * overloads and report curtain, conductor, appearance and finale milestones back to the logic.
 * Update ticks the caption and FixedUpdate ticks the conductor pose and range effect. Init and
 * OnEscapeCancel hide everything again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SilentOrchestraAnim : CreatureAnimEventCalled
{
    private SilentOrchestra script;

    public GameObject Conductor;

    public GameObject StageImage;

    [Serializable]
    public class UI
    {
        public enum TypoState
        {
            IDLE,
            FADEIN,
            DISPLAYING,
            FADEOUT,
        }
        public GameObject root;

        public Canvas RootCanvas;
        public Animator CurtainAnim;
        public Animator TypoAnim;
        public Text TypoText;
        public Image TypoImage;
        public Sprite[] typoSprite;

        public CanvasGroup textCanvasGroup;
        public TypoState currentTypoState;
        [Space(10)]
        public float fadeIn;
        public float displaying;
        public float fadeOut;

        private UnscaledTimer unscaledTimer = new UnscaledTimer();

        public void Init()
        {
            RootCanvas.worldCamera = UIActivateManager.instance.GetCam();
            RootCanvas.transform.localScale = new Vector3(1, 1, 1);
            root.SetActive(false);
            TypoInit();
        }
        public void SetActivate(bool state)
        {
            this.root.SetActive(state);
        }
        
        public void TypoInit()
        {
            textCanvasGroup.gameObject.SetActive(false);
            currentTypoState = TypoState.IDLE;
            textCanvasGroup.alpha = 0;
            unscaledTimer.StopTimer();
        }

        /// <summary>
        /// Setting the state to IDLE before SetNextType restarts the sequence at FADEIN, even when
        /// an earlier caption is still fading. index must be within typoSprite.
        /// </summary>
        public void TypoEffect(int index)
        {
            TypoText.text = string.Empty;
            TypoImage.sprite = typoSprite[index];
            textCanvasGroup.gameObject.SetActive(true);
            currentTypoState = TypoState.IDLE;
            SetNextType();
        }
        public void Update()
        {
            if (unscaledTimer.started)
            {
                if (currentTypoState == TypoState.FADEIN)
                {
                    // Alpha follows the fraction of the phase that has elapsed: 0.5 s into a 2 s
                    // fade-in gives 0.25. FADEOUT runs the same curve backwards.
                    textCanvasGroup.alpha = Mathf.Lerp(0, 1, unscaledTimer.elapsed / unscaledTimer.maxTime);
                }
                else if (currentTypoState == TypoState.FADEOUT)
                {
                    textCanvasGroup.alpha = Mathf.Lerp(0, 1, 1 - unscaledTimer.elapsed / unscaledTimer.maxTime);
                }
                // When the timer reports that the phase has ended, SetNextType advances, so each
                // phase lasts its configured fadeIn, displaying or fadeOut time.
                if (unscaledTimer.RunTimer())
                {
                    SetNextType();
                }
            }
        }

        void SetNextType()
        {
            switch (currentTypoState)
            {
                case TypoState.IDLE:
                    currentTypoState = TypoState.FADEIN;
                    unscaledTimer.StartTimer(fadeIn);
                    break;
                case TypoState.FADEIN:
                    currentTypoState = TypoState.DISPLAYING;
                    unscaledTimer.StartTimer(displaying);
                    break;
                case TypoState.DISPLAYING:
                    currentTypoState = TypoState.FADEOUT;
                    unscaledTimer.StartTimer(fadeOut);
                    break;
                case TypoState.FADEOUT:
                    // After fade-out, TypoInit hides the caption, zeroes alpha and stops the
                    // timer, so Update does nothing until the next TypoEffect.
                    currentTypoState = TypoState.IDLE;
                    TypoInit();
                    break;
            }
        }
    }

    public UI ui;

    [Serializable]
    public class Effect
    {
        public Canvas root;
        public Image range;
        public Image[] RangeImage;
        [Serializable]
        public class EffectImage
        {
            public Image image;
            public float ScaleMin;
            public float ScaleMax;
            /// <summary>
            /// Each range image has its own timer, and its scale grows from ScaleMin to ScaleMax
            /// over that timer's duration.
            /// </summary>
            public Timer timer = new Timer();
        }

        public EffectImage[] effects;
        private Vector3 rootScale
        {
            get
            {
                return root.gameObject.transform.lossyScale;
            }
        }

        Image currentRangeTarget;

        EffectImage current;

        int index = -1;

        public float angluarVel = 30;
        public void Init()
        {
            root.gameObject.SetActive(false);
            root.worldCamera = UIActivateManager.instance.GetCam();
            foreach (EffectImage effect in effects)
            {
                effect.image.gameObject.SetActive(false);
            }

            current = null;
            index = -1;
        }
        public void StartEffect()
        {
            root.gameObject.SetActive(true);
        }
        public void ChangeRangeImage(int index, float timeScale)
        {
            // An out-of-range index returns before current changes, so the previously chosen
            // image, if any, keeps growing.
            this.index = index;
            if (index < 0 || index >= effects.Length)
            {
                return;
            }
            current = effects[index];

            current.image.gameObject.SetActive(true);

            // The duration comes from timeScale, which SetAppearAnim passes in as the singer's
            // appear time.
            current.timer.StartTimer(timeScale);

            SetRange();
        }
        public void SetRange()
        {
            if (current == null)
            {
                return;
            }
            // Dividing the lerped scale by the root's world scale makes the image's world size
            // follow the lerp rather than the canvas scale.
            current.image.rectTransform.localScale = new Vector3(Mathf.Lerp(current.ScaleMin, current.ScaleMax, current.timer.elapsed / current.timer.maxTime) / rootScale.x, Mathf.Lerp(current.ScaleMin, current.ScaleMax, current.timer.elapsed / current.timer.maxTime) / rootScale.y, 1f);

            current.timer.RunTimer();
            Color c = current.image.color;
            // t is elapsed / (maxTime / 3) × 200/255, and Mathf.Lerp clamps it at 1. Alpha is
            // therefore full once 0.425 of the timer has passed: 1.275 s for a 3 s timer.
            c.a = Mathf.Lerp(0, 1, current.timer.elapsed / (current.timer.maxTime / 3f) * (200f / 255f));
            current.image.color = c;
        }

        public void Rotate()
        {
            for (int i = 0; i < effects.Length; i++)
            {
                float angle = angluarVel;
                // Odd-indexed images spin the other way: at 30 the first image turns +30 and the
                // second −30 degrees per second.
                if (i % 2 == 1)
                {
                    angle *= -1;
                }
                // This runs from FixedUpdate, where Time.deltaTime is the fixed step, so the rate
                // stays angluarVel degrees per second.
                effects[i].image.transform.Rotate(0, 0, angle * Time.deltaTime);
            }
        }

        public Timer GetCurrentEffectRange()
        {
            if (current == null)
            {
                return null;
            }
            return current.timer;
        }
    }

    public Effect effectCanvas;

    public Canvas animCanvas;
    [Serializable]
    public class Singer
    {
        public GameObject singer;
        public Animator appearAnimator;
        public Image appearMask;
        public Animator singerAnim
        {
            get
            {
                return singer.GetComponent<Animator>();
            }
        }

        public void Init()
        {
            appearMask.gameObject.SetActive(false);
            singer.SetActive(false);
            // Returns the mask's first child to a fixed offset, so each appearance starts from the
            // same position.
            appearMask.transform.GetChild(0).transform.localPosition = new Vector3(0, -1.752f, 0);
        }
        public void Appear(float appearTime)
        {
            appearMask.gameObject.SetActive(true);
            // Speed is 10 / appearTime, so 5 plays the reveal at double speed and 20 at half
            // speed. A value of 0 gives infinite speed, not an exception.
            appearAnimator.speed = 1 / (appearTime / 10f);
            appearAnimator.SetBool("Appear", true);
        }
        public void OnEndAppear()
        {
            appearMask.gameObject.SetActive(false);
            singer.SetActive(true);
        }
    }
    public Singer[] singers;

    public Animator curtainAnim;

    public Animator canvasEffect;

    /// <summary>
    /// Index of the singer whose appearance is playing. It stays -1 until SetAppearAnim picks one,
    /// and OnAppearEnd ignores out-of-range values.
    /// </summary>
    int currentAppearIndex = -1;

    Timer randTimer = new Timer();

    AutoTimer autoDisableTimer = new AutoTimer();
    bool started;
    
    /// <summary>
    /// Set by event 1 so that the next -1 event completes the finale instead of only closing the
    /// curtain.
    /// </summary>
    bool isClosing;

    public GameObject standEffect;


    public override void OnCalled(int i)
    {
        switch (i)
        {
            case -3:
                script.OnCurtainAppear();
                Debug.Log("Curtain Appear");
                break;
            case -1:
                CurtainOpen(false);
                Debug.Log("Curtain Open False");
                // Only while closing does this event also hide the curtain, report the end of the
                // finale and schedule TempUIIint after 10 timer units.
                if (isClosing)
                {                    
                    isClosing = false;
                    CurtainAppear(false);
                    script.OnFinaleEnd();
                    autoDisableTimer.StartTimer(10, TempUIIint);
                }
                break;
            case -2:
                CurtainOpen(true);
                Debug.Log("Curtain Open True");
                break;
            case 0:
                script.OnConductorReady();
                break;
            case 1:
                // Setting isClosing before reopening the curtain makes the next -1 event run the
                // finale ending.
                isClosing = true;
                CurtainOpen(true);
                Debug.Log("IsClosing");
                break;
            case 2:
                script.OnFinaleStartDead();
                ActivateCanvasEffect();
                break;
            case 3:
                CloseCanvas();
                break;
        }
    }

    public override void OnCalled()
    {
        // Fired when a singer's appearance ends: that singer swaps its mask for the real figure,
        // and the logic is told the movement ended.
        OnAppearEnd();
        script.OnMovementEnd();
    }
    public void OnAppearEnd()
    {
        if(currentAppearIndex < 0 || currentAppearIndex >= singers.Length)
        {
            return;
        }
        singers[currentAppearIndex].OnEndAppear();
    }
    public void Update()
    {
        ui.Update();
    }
    public void SetScript(SilentOrchestra script)
    {
        this.script = script;
        autoDisableTimer.Init();
        Init();
    }

    void TempUIIint()
    {
        // Resets the UI only if it is still showing when the delayed timer fires, and logs an
        // error in that case.
        if (ui.root.activeInHierarchy)
        {
            ui.Init();
            Debug.LogError("Not excepted Condition");
        }
    }

    public void Init()
    {
        // Puts the object back at a fixed local offset from its parent.
        transform.localPosition = new Vector3(0, 2.5f, 0);
        foreach (Singer singer in singers)
        {
            singer.Init();
        }
        StageImage.SetActive(false);
        effectCanvas.Init();
        ui.Init();
        randTimer.StopTimer();
        started = false;
        animator.SetBool("Rise", false);
        // Switching the animator's object off and on rewinds it to its entry state before the
        // Reset triggers are set.
        animator.gameObject.SetActive(false);
        animator.gameObject.SetActive(true);
        canvasEffect.enabled = false;
        canvasEffect.transform.localScale = new Vector3(1, 1, 1);
        isClosing = false;
        standEffect.SetActive(false);
        conductorAnim.SetTrigger("Reset");
        animator.SetTrigger("Reset");
    }
    /// <summary>
    /// 보스 등장 초기 상태
    /// 커튼을 한번 올려주고 정지
    /// </summary>
    public void OnEscapeStart()
    {
        ui.SetActivate(true);
        CurtainAppear(true);
        CurtainOpen(true);
    }

    public void ActivateCanvasEffect()
    {
        canvasEffect.enabled = true;
    }

    /// <summary>
    /// 버튼 누르면 원상복귀
    /// </summary>
    public void OnEscapeCancel()
    {
        Init();
    }

    public Timer GetCurrentRange()
    {
        // Returns null while the effect canvas is hidden, and also when no effect has been chosen.
        if (!effectCanvas.root.isActiveAndEnabled)
        {
            return null;
        }

        return effectCanvas.GetCurrentEffectRange();
    }
    
    public void CloseCanvas()
    {
        canvasEffect.enabled = false;
        effectCanvas.Init();
    }

    Animator conductorAnim { get { return Conductor.GetComponent<Animator>(); } }

    public void StartConductor()
    {
        conductorAnim.SetBool("Ready", true);
        started = true;
        randTimer.StartTimer(3f);
    }
    public void SetUIText(int index)
    {
        ui.TypoEffect(index);
    }
    protected override void FixedUpdate()
    {
        if (started)
        {
            // Each time the 3 s timer runs out, the conductor gets a new Rand value of 0, 1 or 2,
            // and the timer restarts.
            if(randTimer.RunTimer())
            {
                conductorAnim.SetInteger("Rand", UnityEngine.Random.Range(0, 3));
                randTimer.StartTimer(3f);
            }
        }

        // The range effect grows and spins only while its canvas is active, so after CloseCanvas
        // or Init it stays frozen and hidden.
        if (effectCanvas.root.isActiveAndEnabled)
        {
            effectCanvas.SetRange();
            effectCanvas.Rotate();
        }
    }
    public void InvokeFinale()
    {
        foreach (Singer singer in singers)
        {
            singer.singerAnim.SetBool("Finale", true);
        }
        conductorAnim.SetBool("Finale", true);
        InvokeStageRise();
    }
    public void InvokeActivate()
    {
        foreach (Singer singer in singers)
        {
            singer.singerAnim.SetBool("Activate", true);
        }
        conductorAnim.SetBool("Activate", true);
    }
    public void InvokeStageRise()
    {
        animator.SetBool("Rise", true);
        StageImage.SetActive(true);
    }
    public void StartEffect(int index, float time)
    {
        if (index < 0)
        {
            return;
        }
        // The canvas is activated before the image is chosen, so FixedUpdate starts updating it on
        // the next step.
        effectCanvas.StartEffect();
        effectCanvas.ChangeRangeImage(index, time);
    }
    public void SetAppearAnim(int index, float appearTime)
    {
        if (index < 0 || index >= singers.Length)
            return;
        singers[index].Appear(appearTime);
        currentAppearIndex = index;
        // Singer 0 gets no range effect because StartEffect rejects -1. Singer n uses effect n −
        // 1, so singer 2 starts effects[1] over the same appearTime.
        StartEffect(index - 1, appearTime);
    }
    public void CurtainAppear(bool state)
    {
        curtainAnim.SetBool("Appear", state);
    }
    public void CurtainOpen(bool state)
    {
        curtainAnim.SetBool("Open", state);
    }
}
