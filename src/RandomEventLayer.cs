/*
 * A single scene-wide layer plays two kinds of timed banners on screen: event banners, played one
 * at a time with later ones queued, and time banners, where each new one replaces the one showing.
 * Every banner is a TypoSession that holds a total time split into fade-in, display and fade-out
 * spans, plus its text, colour, sound and callback lists. Each frame, Update moves a banner from
 * FADEIN to DISPLAY to FADEOUT by comparing its timer's elapsed time with those spans, shaping
 * CanvasGroup alpha through fadeCurve and running each callback list as its span ends. When the
 * timer finishes, the fadeOut callbacks run; the event side then starts the next queued session.
 * The layer also formats and shows a midnight countdown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class RandomEventLayer : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the newest layer replaces any earlier one.
    /// </summary>
    private static RandomEventLayer _currentLayer;

    public static RandomEventLayer currentLayer => _currentLayer;

    /// <summary>
    /// Timing and content for one banner; all three times are in seconds, and FadeOutStart marks
    /// where fade-out begins on the banner's timer.
    /// </summary>
    public class TypoSession
    {
        public float totalTime = 4.0f;
        public float fadeInRatio = 0.125f;
        public float fadeOutRatio = 0.25f;
        public bool useRatio;

        public float displaying;
        public float fadeInTime;
        public float fadeOutTime;

        public bool HasName;
        public bool HasDesc;
        public string types = string.Empty;
        public string name = string.Empty;
        public string desc = string.Empty;
        public string topText = string.Empty;

        public Color color = Color.white;
        public string soundSrc = string.Empty;

        public List<TypoEvent> fadeIn = new List<TypoEvent>();
        public List<TypoEvent> displayEnd = new List<TypoEvent>();
        public List<TypoEvent> fadeOut = new List<TypoEvent>();

        /// <summary>
        /// With the defaults of 0.5 fade-in and 2.5 display, fade-out starts at 3.0.
        /// </summary>
        public float FadeOutStart => fadeInTime + displaying;
        
        public void SetRatio(float fadeIn,float fadeOut)
        {
            // The sum is taken from the new arguments, so ratios above one in total are scaled down.
            float t = fadeIn + fadeOut;
            useRatio = true;
            if (t > 1.0f)
            {
                fadeInRatio = fadeIn / t;
                fadeOutRatio = fadeOut / t;
            } else
            {
                fadeInRatio = fadeIn;
                fadeOutRatio = fadeOut;
            }
            SetTime();
        }
        /// <summary>
        /// Splits totalTime by the ratios. With the defaults (4.0, 0.125, 0.25): t is 0.375,
        /// displaying is 4 − 1.5 = 2.5, and the remaining 1.5 divides 1:2 into fadeInTime 0.5 and
        /// fadeOutTime 1.0.
        /// </summary>
        public void SetTime()
        {
            float t = fadeInRatio + fadeOutRatio;
            if (t < 1.0f)
            {
                displaying = totalTime - (totalTime * t);
            } else
            {
                // Ratios that fill the whole time leave no display span, so the banner fades
                // straight back out.
                displaying = 0.0f;
            }

            // Dividing each ratio by t keeps the two fades in proportion, so together they use
            // exactly the time not spent displaying.
            float time = totalTime - displaying;
            fadeInTime = (fadeInRatio / t) * time;
            fadeOutTime = (fadeOutRatio / t) * time;
        }

        /// <summary>
        /// Absolute timing; totalTime is derived as the sum. For example, (0.5, 3.0, 1.0) gives
        /// 4.5.
        /// </summary>
        public void SetTime(float fadein, float displaying, float fadeout)
        {
            fadeInTime = fadein;
            fadeOutTime = fadeout;
            this.displaying = displaying;
            totalTime = fadeInTime + fadeOutTime + displaying;
        }
        public void SetTime(float totalTime)
        {
            this.totalTime = totalTime;
            SetTime();
        }

        /// <summary>
        /// States other than these three, such as IDLE, are ignored and the callback is not stored.
        /// </summary>
        public void SetTypoEvent(TypoState state,TypoEvent called)
        {
            // Callbacks for FADEOUT run once the banner has fully faded out.
            switch (state)
            {
                case TypoState.FADEIN:
                    fadeIn.Add(called);
                    break;
                case TypoState.DISPLAY:
                    displayEnd.Add(called);
                    break;
                case TypoState.FADEOUT:
                    fadeOut.Add(called);
                    break;
            }
        }

    }
    public delegate void TypoEvent();
    /// <summary>
    /// The numbers follow the order a banner passes through; IDLE is the resting state before and
    /// after playing.
    /// </summary>
    public enum TypoState
    {
        IDLE = 0,FADEIN = 1, DISPLAY = 2,  FADEOUT = 3
    }

    public enum TypoSet
    {
        TIME,EVENT
    }
    
   
    /// <summary>
    /// A self-contained banner slot with its own UI references, timer and state machine, following
    /// the same phases as the layer's Update. Its fades go through RandomEventLayer.currentLayer,
    /// so it needs a live layer.
    /// </summary>
    [Serializable]
    public class TypoSetting
    {
        public GameObject root;
        public CanvasGroup group;
        public Image backGround;
        public Text text;
        public Text alter;
        private UnscaledTimer timer;
        public TypoState state = TypoState.IDLE;

        public TypoSession currentSession;

        private TypoEvent endEvent;

        /// <summary>
        /// The phase checks run in sequence within one call, so a single frame can move through
        /// more than one phase once enough time has passed.
        /// </summary>
        public void Update()
        {
            if (timer.started)
            {
                if (state == TypoState.FADEIN)
                {
                    float rate = (timer.elapsed / currentSession.fadeInTime);
                    RandomEventLayer.currentLayer.FadeEffect(group, rate);
                    if(timer.elapsed >= currentSession.fadeInTime)
                    {
                        state = TypoState.DISPLAY;
                        foreach(TypoEvent fade in currentSession.fadeIn)
                        {
                            fade();
                        }
                    }
                }

                if(state == TypoState.DISPLAY)
                {
                    if(timer.elapsed >= currentSession.fadeInTime + currentSession.displaying)
                    {
                        state = TypoState.FADEOUT;
                        foreach (TypoEvent display in currentSession.displayEnd)
                        {
                            display();
                        }
                    }
                }

                if(state == TypoState.FADEOUT)
                {
                    // Fade-out progress is measured from FadeOutStart, and 1 − rate runs the curve
                    // backwards so alpha falls.
                    float rate = (timer.elapsed - currentSession.FadeOutStart) / currentSession.fadeOutTime;
                    RandomEventLayer.currentLayer.FadeEffect(group, 1.0f - rate);
                }

                if(timer.RunTimer())
                {
                    EndTypo();
                }
            }
        }

        public void AddTypo(TypoSession session)
        {
            
        }

        /// <summary>
        /// Here types goes into text and name into alter; text is shown only when HasName is set.
        /// </summary>
        private void StartTypo()
        {
            timer.StartTimer(currentSession.totalTime);
            root.SetActive(true);
            state = TypoState.FADEIN;
            if (currentSession.HasName)
            {
                text.gameObject.SetActive(true);
                text.text = currentSession.types;
            }
            else
            {
                text.gameObject.SetActive(false);
            }
            
            alter.text = currentSession.name;
            
        }

        /// <summary>
        /// Only the end callback runs here; the root and state are left as they are.
        /// </summary>
        private void EndTypo()
        {
            if(endEvent != null)
            {
                endEvent();
            }
        }

        public void SetEndEvenet(TypoEvent e)
        {
            this.endEvent = e;
        }
    }

    /// <summary>
    /// Null means the event banner is idle; AddTypo uses this to decide between starting at once
    /// and queuing.
    /// </summary>
    public TypoSession currentEventSession;
    /// <summary>
    /// Sessions that arrive while a banner is playing wait here and are played in arrival order by
    /// EndTypo.
    /// </summary>
    public Queue<TypoSession> waitQueue = new Queue<TypoSession>();

    private UnscaledTimer typoTimer = new UnscaledTimer();

    // >>>>>>
    //UI
    public List<MaskableGraphic> uiColorList;
    /// <summary>
    /// Maps fade progress (0 to 1) to alpha for every fade and for the description reveal.
    /// </summary>
    public AnimationCurve fadeCurve;

    public Canvas typoCanvas;
    public GameObject typoRoot;
    public CanvasGroup typoGroup;
    public Text typoType;
    public Text typoName;
    public Text typoDesc;

    public GameObject typoTopRoot;
    public Text typoTopText;

    /// <summary>
    /// Run and then cleared each time an event banner ends, so its entries apply to one banner
    /// only.
    /// </summary>
    private List<TypoEvent> typoEndEvent = new List<TypoEvent>();
    public TypoState typoState;

    public bool midnightEnabled;
    [Space(30)]
    public Canvas midnightTimerRoot;
    public Text midnightText;
    public Text midnightTimerText;
    public UnscaledTimer midnightTimer = new UnscaledTimer();
    /// <summary>
    /// Set from RandomEventManager in Start and replaced by SetMidnight when enabled.
    /// </summary>
    private float midnightMax;

    [Space(50)]
    private UnscaledTimer timeTimer = new UnscaledTimer();
    public TypoState timeState;
    public Canvas timeCanvas;
    public GameObject timeRoot;
    public CanvasGroup timeGroup;
    public Text timeName;
    public Text timeDesc;
    public TypoSession currentTimeSession;

    public bool IsPlayingTypoEffect { get => typoTimer.started; }

    public bool IsPlayingEffect { get => IsPlayingTimeEffect || IsPlayingTypoEffect; }

    public bool IsPlayingTimeEffect { get => timeTimer.started; }

    public AudioSource EffectSoundSource;

    /// <summary>
    /// Destroys the earlier layer's whole GameObject, so the most recently awakened layer becomes
    /// currentLayer.
    /// </summary>
    private void Awake()
    {
        if(_currentLayer != null)
        {
            Destroy(_currentLayer.gameObject);
            _currentLayer = null;
        }

        _currentLayer = this;
        typoRoot.SetActive(false);
        timeRoot.SetActive(false);
    }
    // Start is called before the first frame update
    void Start()
    {

        // Needs LocalizeTextDataModel and RandomEventManager instances to already exist when Start
        // runs.
        midnightText.text = LocalizeTextDataModel.instance.GetTextAppend("RandomEvent", "Midnight");
        midnightMax = RandomEventManager.instance.GetMidnightTime();
        midnightTimerRoot.gameObject.SetActive(false);
    }

    /// <summary>
    /// Disabling only clears the flag; the previous maximum time is kept.
    /// </summary>
    public void SetMidnight(bool state,float maxTime)
    {
        midnightEnabled = state;
        if (state == false) return;
        midnightMax = maxTime;
    }

    public void StartMidnightTimer()
    {
    }

    private void FixedUpdate()
    {
        
    }

    /// <summary>
    /// 미드나이트 일단은 비활성화
    /// </summary>
    public void MidnightTimerDisable()
    {
        midnightEnabled = false;
        midnightTimerRoot.gameObject.SetActive(false);
    }

    /// <summary>
    /// Uses the Minutes and Seconds parts of the TimeSpan. 75.9 seconds shows as 01:15, and 3700
    /// seconds shows as 01:40 because whole hours are dropped.
    /// </summary>
    void SetMidnightText(float value)
    {
        TimeSpan t = TimeSpan.FromSeconds(value);
        string r = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
        midnightTimerText.text = r;
    }

    /// <summary>
    /// Does nothing while the game is stopped. It shows the countdown root the first time it runs
    /// with midnight enabled.
    /// </summary>
    private void CheckMidnight()
    {
        if (GameManager.currentGameManager.state != GameState.STOP)
        {
            if (midnightEnabled)
            {
                if (!midnightTimerRoot.gameObject.activeInHierarchy)
                {
                    midnightTimerRoot.gameObject.SetActive(midnightEnabled);
                }
                if (midnightTimer.started)
                {
                    // Remaining time is clamped at zero so the text never shows a negative value.
                    float time = midnightTimer.maxTime - midnightTimer.elapsed;
                    if (time < 0) time = 0;

                    SetMidnightText(time);

                    if (midnightTimer.RunTimer())
                    {
                        SetMidnightText(0);
                        // When the timer reports it has finished, the display is pinned to 00:00
                        // and the manager is asked for the "Midnight" time banner.
                        RandomEventManager.instance.MakeTimeTypo("Midnight");
                    }
                }
            }
        }
    }

    /// <summary>
    /// timeStamp holds the timer's elapsed value at the moment DISPLAY began; effectEnabled is true
    /// while the description is still fading in.
    /// </summary>
    float timeStamp;
    bool effectEnabled;

    // Update is called once per frame
    void Update()
    {
        
        // The event banner and the time banner have separate timers and states, so both can play
        // in the same frame.
        if (typoTimer.started)
        {
            if(typoState == TypoState.FADEIN)
            {
                // For example, 0.25 s elapsed with a 0.5 s fade-in passes 0.5 to the curve.
                float rate = (typoTimer.elapsed / currentEventSession.fadeInTime);
                FadeEffect(typoGroup, rate);

                if (typoTimer.elapsed >= currentEventSession.fadeInTime)
                {
                    typoState = TypoState.DISPLAY;
                    foreach (TypoEvent te in currentEventSession.fadeIn)
                    {
                        te();
                    }

                    // The description stays hidden through the fade-in, then appears at zero alpha
                    // so the reveal below can raise it.
                    this.typoDesc.gameObject.SetActive(currentEventSession.HasDesc);
                    SetColor(typoDesc, 0.0f);
                    timeStamp = typoTimer.elapsed;
                    effectEnabled = true;
                }
            }

            if(typoState == TypoState.DISPLAY)
            {
                
                if(effectEnabled)
                {
                    float te = typoTimer.elapsed;
                    if (te >= timeStamp + 0.5f)
                    {
                        effectEnabled = false;
                        // Setting the alpha to exactly 1 at the end means the final value does not
                        // depend on the curve's last key.
                        SetColor(typoDesc, 1.0f);
                    }
                    else
                    {
                        // The description fades in over a fixed 0.5 s. For example, 0.2 s into
                        // DISPLAY gives rt 0.4, which is then shaped by fadeCurve.
                        float rt = (te - timeStamp) / 0.5f;

                        float rate = fadeCurve.Evaluate(rt);
                        // alpha값을 0에서 1로 변경

                        SetColor(typoDesc, rate);
                    }
                }


                // Checked in the same frame as the reveal, so a session with no display time
                // enters FADEOUT right away.
                if (typoTimer.elapsed >= currentEventSession.fadeInTime + currentEventSession.displaying)
                {
                    typoState = TypoState.FADEOUT;
                    foreach (TypoEvent te in currentEventSession.displayEnd)
                    {
                        te();
                    }
                }
            }

            if(typoState == TypoState.FADEOUT)
            {
                // With AddTypo's timing (0.5, 3.0, 1.0), elapsed 4.0 gives rate (4.0 − 3.5) / 1.0
                // = 0.5, and the curve receives 0.5.
                float rate = (typoTimer.elapsed - currentEventSession.FadeOutStart) / currentEventSession.fadeOutTime;
                FadeEffect(typoGroup, 1.0f - rate);
            }

            // End handling runs only after the fade for this frame has been applied.
            if(typoTimer.RunTimer())
            {
                EndTypo();
            }
        }

        // Same phase sequence as the event banner, but with no description reveal and no queue.
        if(timeTimer.started)
        {
            if(timeState == TypoState.FADEIN)
            {
                float rate = (timeTimer.elapsed / currentTimeSession.fadeInTime);
                FadeEffect(timeGroup, rate);

                if (timeTimer.elapsed >= currentTimeSession.fadeInTime)
                {
                    timeState = TypoState.DISPLAY;
                    foreach (TypoEvent te in currentTimeSession.fadeIn)
                    {
                        te();
                    }
                }
            }

            if (timeState == TypoState.DISPLAY)
            {

                if (timeTimer.elapsed >= currentTimeSession.fadeInTime + currentTimeSession.displaying)
                {
                    timeState = TypoState.FADEOUT;
                    foreach (TypoEvent te in currentTimeSession.displayEnd)
                    {
                        te();
                    }
                }
            }

            if (timeState == TypoState.FADEOUT)
            {
                float rate = (timeTimer.elapsed - currentTimeSession.FadeOutStart) / currentTimeSession.fadeOutTime;
                FadeEffect(timeGroup, 1.0f - rate);
            }

            if (timeTimer.RunTimer())
            {
                EndTime();
            }
        }
    }

    /// <summary>
    /// Only the alpha changes; the text keeps its RGB.
    /// </summary>
    public void SetColor(Text text,float rate)
    {
        Color color = text.color;
        color.a = rate;
        text.color = color;
    }

    /// <summary>
    /// 페이드 처리를 한다.
    /// </summary>
    /// <param name="group"></param>
    /// <param name="value"></param>
    public void FadeEffect(CanvasGroup group, float value)
    {
        // Fade-in passes rising progress and fade-out passes 1 − progress, so one curve shapes
        // both directions.
        group.alpha = fadeCurve.Evaluate(value);
    }

    /// <summary>
    /// Typo를 추가한다.
    /// </summary>
    /// <param name="session"></param>
    public void AddTypo(TypoSession session)
    {
        // Any timing set earlier, including by MakeDefaultTypoSession, is replaced, so every event
        // banner lasts 4.5 s.
        session.SetTime(0.5f, 3.0f, 1.0f);
        if (currentEventSession == null)
        {
            currentEventSession = session;
            StartTypo();
        }
        else
        {
            waitQueue.Enqueue(session);
        }
    }
    /// <summary>
    /// Typo를 추가한다.
    /// </summary>
    /// <param name="session"></param>
    /// <param name="color"></param>
    public void AddTypo(TypoSession session, string color)
    {
        // The colour string is stored as the session colour, which StartTypo applies as the tint.
        if (ColorUtility.TryParseHtmlString("#" + color, out Color c))
        {
            session.color = c;
        }
        session.SetTime(0.5f, 3.0f, 1.0f);
        if (currentEventSession == null)
        {
            currentEventSession = session;
            StartTypo();
        }
        else
        {
            waitQueue.Enqueue(session);
        }
    }
    /// <summary>
    /// Typo를 추가한다.
    /// </summary>
    /// <param name="session"></param>
    /// <param name="color"></param>
    /// <param name="soundSrc"></param>
    public void AddTypo(TypoSession session, string color, string soundSrc)
    {
        // The sound is stored before delegating, so StartTypo finds it whether the session starts
        // now or later from the queue.
        session.soundSrc = soundSrc;
        AddTypo(session, color);
    }

    /// <summary>
    /// 같은 장소에 시간 타이포가 오도록 설정
    /// 시간 처리
    /// </summary>
    /// <param name="session"></param>
    public void MakeTime(TypoSession session)
    {
        // Any time banner already playing is replaced at once, and its fadeOut callbacks do not
        // run.
        currentTimeSession = session;
        StartTime();
    }
    private void StartTypo()
    {
        // An empty soundSrc means the banner plays without sound.
        if(currentEventSession.soundSrc != string.Empty)
        {
            PlayeEffect(currentEventSession.soundSrc);
        }
        

        // Applied on every start, so a session left at the default white resets the tint from the
        // previous banner.
        SetTypoUIColor(currentEventSession.color);
        typoTimer.StartTimer(currentEventSession.totalTime);
        typoRoot.SetActive(true);
        typoState = TypoState.FADEIN;
        if (currentEventSession.HasName)
        {
            typoName.gameObject.SetActive(true);
            typoName.text = currentEventSession.name;
        } else
        {
            typoName.gameObject.SetActive(false);
        }

        if(currentEventSession.HasDesc)
        {
            // The text is set now, but the description object is shown only when the fade-in ends.
            typoDesc.text = currentEventSession.desc;
        }

        // An empty topText hides the top row.
        if(currentEventSession.topText == string.Empty)
        {
            typoTopRoot.gameObject.SetActive(false);
        } else
        {
            typoTopRoot.gameObject.SetActive(true);
            typoTopText.text = currentEventSession.topText;
        }


        typoDesc.gameObject.SetActive(false);
        typoType.text = currentEventSession.types;
    }

    private void StartTime()
    {
        timeTimer.StartTimer(currentTimeSession.totalTime);
        timeRoot.SetActive(true);
        timeState = TypoState.FADEIN;

        timeName.text = currentTimeSession.types;
        timeDesc.text = currentTimeSession.name;
    }

    private void EndTypo()
    {
        // The callbacks run while currentEventSession still points at the ending session, so an
        // AddTypo called from them is queued and then started straight away below.
        foreach (TypoEvent f in currentEventSession.fadeOut)
        {
            f();
        }
        foreach(TypoEvent d in typoEndEvent)
        {
            d();
        }
        typoEndEvent.Clear();

        // Must be cleared before dequeuing; otherwise, with an empty queue, the next AddTypo would
        // queue instead of starting.
        currentEventSession = null;
        if(waitQueue.Count > 0)
        {
            currentEventSession = waitQueue.Dequeue();
            StartTypo();
        } else
        {
            typoRoot.SetActive(false);
            typoState = TypoState.IDLE;
        }
    }

    private void EndTime()
    {
        // currentTimeSession is cleared before the callbacks run, so a callback can start a new
        // time banner with MakeTime without that banner being reset here.
        TypoSession ended = currentTimeSession;
        currentTimeSession = null;
        timeRoot.SetActive(false);
        timeState = TypoState.IDLE;
        foreach (TypoEvent f in ended.fadeOut)
        {
            f();
        }
    }
    
    public TypoSession MakeDefaultTypoSession(string message)
    {
        // HasName stays false, so an event banner hides typoName and shows no message text.
        // StartTime still shows name in timeDesc.
        TypoSession session = new TypoSession() { name = message };
        session.SetTime();
        return session;
    }
    public TypoSession MakeDefaultTypoSession(string name,string message)
    {
        // The label goes in types, which both banners show, and the message goes in name.
        TypoSession session = new TypoSession() { HasName = true, types = name, name = message};
        session.SetTime();
        return session;
    }

    public TypoSession MakeDefaultTypoSession(string type,string name,string desc,string topText = "")
    {
        TypoSession session = new TypoSession() {
            HasName = true, types = type, name = name,
            HasDesc = true, desc = desc,
            topText = topText
        };

        // This timing (4.0 s by default) holds only for MakeTime; AddTypo replaces it.
        session.SetTime();
        return session;
    }
    public TypoSession MakeDefaultTypoSession(string type, string name, string desc,Color color, string topText = "")
    {
        TypoSession session = new TypoSession()
        {
            HasName = true, types = type, name = name,
            HasDesc = true, desc = desc,
            color = color,
            topText = topText
        };

        session.SetTime();
        return session;
    }

    public void PlayeEffect(string src)
    {
        // The clip is loaded from Resources on each call. For example, src "bell" loads
        // "Sounds/bell".
        AudioClip ad = Resources.Load<AudioClip>("Sounds/"+src);
        EffectSoundSource.PlayOneShot(ad);
    }
    public void SetTypoUIColor(string color)
    {
        // Expects hex digits without the leading '#'. A string that does not parse leaves the
        // current colours unchanged.
        if(ColorUtility.TryParseHtmlString("#"+color,out Color c))
        {
            SetTypoUIColor(c);
        }
    }

    public void SetTypoUIColor(Color c)
    {
        // The same colour is applied to every graphic in uiColorList, replacing each one's RGB and
        // alpha.
        foreach (MaskableGraphic g in uiColorList)
        {
            g.color = c;
        }
    }
}
