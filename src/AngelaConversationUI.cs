/*
 * Shows one message at a time in a panel that fades in, stays for a set time and fades out, with
 * later messages waiting in a queue. AddAngelaMessage shows a message at once when none is up and
 * otherwise queues it. Update drives the fades and the display timer. Disable either brings up the
 * next queued message or starts hiding the panel. Hovering the pointer pauses the auto-hide and
 * lights the outline, while TutorialNarration skips the mode, boss and lock checks and raises the
 * canvas.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AngelaConversationUI : MonoBehaviour, ILanguageLinkedData
{
    public class AngelaMessageUI
    {
        public string desc;
    }

    public GameObject rootGameObject;
    public Text messageText;
    private Outline messageOutline;
    public Image backGroundImage;
    public AudioSource audioSrc;
    public AudioClip messageArrived;
    public AudioClip onClickButtonSound;
    public bool FadeIn = true;
    public bool FadeOut = true;

    public float totalTime = 10;
    public float fadeInTime = 0.5f;
    public float fadeOutTime = 1f;
    public float displayTime = 1f;

    /// <summary>
    /// Set in Awake, so the last instance to wake replaces any earlier one.
    /// </summary>
    private static AngelaConversationUI _instance;
    public static AngelaConversationUI instance => _instance;
    private UnscaledTimer agentDeadTimer = new UnscaledTimer();

    private Queue<string> messageQueue;
    private string currentMessage;
    private bool _isLock;
    private bool _fadeIn, _fadeOut;
    public bool isLock => _isLock;
    [HideInInspector]
    public bool isDisplayed;
    /// <summary>
    /// True while a message is up, so further messages are queued instead of replacing it. Disable
    /// clears it.
    /// </summary>
    private bool cannotInterrupt;
    private bool _pointerEntered = false;
    private bool _isTutorial => GlobalGameManager.instance.gameMode == GameMode.TUTORIAL;

    private string angelaColor = "#80CCFFFF";

    public bool PointerEntered
    {
        get
        {
            return _pointerEntered;
        }
    }

    public UnityEngine.UI.Image _Panel;
    public UnityEngine.UI.Button _Button;
    public Canvas _Canvas;
    /// <summary>
    /// Kept as the restore value when no canvas is assigned. Otherwise Awake overwrites it with the
    /// canvas's own order.
    /// </summary>
    private int _defaultCanvasOrder = 1009;
    private Vector2 _defaultPos = Vector2.zero;
    public Vector2 UpPos = new Vector2(0, 1700);
    // Start is called before the first frame update
    void Awake()
    {
        _instance = this;
        audioSrc.clip = messageArrived;
        messageQueue = new Queue<string>();
        rootGameObject.SetActive(false);
        _pointerEntered = false;
        messageOutline = messageText.GetComponent<Outline>();
        Color col = Color.white;
        // The outline takes this colour's RGB but keeps its own alpha, and it stays off until the
        // pointer enters.
        ColorUtility.TryParseHtmlString(angelaColor, out col);
        SetOulineColor(col);
        messageOutline.enabled = false;

        if (_Canvas)
        {
            _defaultCanvasOrder = _Canvas.sortingOrder;
            _defaultPos = _Canvas.gameObject.GetComponent<RectTransform>().localPosition;
        }
    }

    public void SetOulineColor(Color c)
    {
        var col = messageOutline.effectColor;
        col.r = c.r;
        col.g = c.g;
        col.b = c.b;
        messageOutline.effectColor = col;
    }

    public void LoadSprite()
    {
        string _language = GlobalGameManager.instance.GetCurrentLanguage();
        string panel = "Panel";
        string over = "Over";
        string _dis = "Dis";
        string normal = "Normal";

        Sprite[] _loaded = Resources.LoadAll<Sprite>("Sprites/UI/_common/" + _language + "/AngelaNotice_" + _language);
        UnityEngine.UI.SpriteState spriteState = _Button.spriteState;

        _Panel.sprite = GetSprite(panel, _loaded);
        spriteState.highlightedSprite = GetSprite(over, _loaded);
        spriteState.pressedSprite = GetSprite(_dis, _loaded);
        spriteState.disabledSprite = GetSprite(normal, _loaded);
        _Button.spriteState = spriteState;
        _Button.image.sprite = GetSprite(normal, _loaded);
    }

    /// <summary>
    /// Returns the first sprite whose name matches exactly, or null when none does.
    /// </summary>
    private Sprite GetSprite(string name, Sprite[] loaded)
    {
        Sprite returned = null;
        foreach (Sprite s in loaded)
        {
            if (s.name == name)
            {
                returned = s;
                break;
            }
        }

        return returned;
    }

    /// <summary>
    /// Undoes the order and position that TutorialNarration may have set, so the next message
    /// appears in its default place.
    /// </summary>
    private void OnDisable()
    {
        if (_Canvas)
        {
            _Canvas.sortingOrder = _defaultCanvasOrder;
            _Canvas.gameObject.GetComponent<RectTransform>().localPosition = _defaultPos;
        }
    }

    // Update is called once per frame
    void FixedUpdate()
    {
    }


    void Update()
    {
        if (agentDeadTimer.started)
        {
            agentDeadTimer.RunTimer();
        }
        if (_fadeIn)
        {
            FadeEffect(true, fadeInTime);
        }

        if (_fadeOut)
        {
            FadeEffect(false, fadeOutTime);
        }


        // The auto-hide counts unscaled time, so it keeps running while the game is paused.
        // Hovering stops the count, and in tutorial mode messages never hide by themselves.
        if (isDisplayed && !_pointerEntered && !_isTutorial)
        {
            displayElapsed += Time.unscaledDeltaTime;
            if (displayElapsed >= totalDisplayTime)
            {
                Disable();
            }
        }
    }

    /// <summary>
    /// With the defaults this is 0.5 + 1 = 1.5 seconds from Enable to the start of fading out.
    /// </summary>
    private float totalDisplayTime => fadeInTime + displayTime;

    public void Interrupt(string str)
    {
        messageQueue.Enqueue(str);
        _pointerEntered = false;
        messageOutline.enabled = false;
    }

    /// <summary>
    /// Shows the panel if it is hidden. If it is already shown, this restarts the display timer and
    /// turns a fade-out back into a fade-in.
    /// </summary>
    public void SetCurrentMessage()
    {
        if (!isDisplayed)
        {
            Enable();
        }
        else
        {
            ReEnable();
        }
    }

    public void Lock()
    {
        _isLock = true;
    }

    public void Unlock()
    {
        _isLock = false;
    }

    public void ClearAngelaMessage()
    {
        messageQueue.Clear();
        Disable();
    }

    /// <summary>
    /// Messages are dropped, not queued, in tutorial mode, during a boss session, or while locked.
    /// </summary>
    public void AddAngelaMessage(string desc)
    {
        if (_isTutorial)
        {
            return;
        }

        if (SefiraBossManager.Instance.IsAnyBossSessionActivated())
        {
            return;
        }

        if (_isLock)
        {
            return;
        }

        if (cannotInterrupt)
        {
            Interrupt(desc);
            return;
        }

        _pointerEntered = false;
        messageOutline.enabled = false;
        cannotInterrupt = true;
        currentMessage = desc;
        messageText.text = currentMessage;
        Enable();
    }

    private void SetAlpha(float val)
    {
        // The text gets the background's whole colour with the new alpha, not just the alpha.
        var color = backGroundImage.color;
        color.a = val;
        backGroundImage.color = color;
        messageText.color = color;
    }

    public void OnClickButton()
    {
    }

    public void StartAgentDeadTimer()
    {
        // IsAgentDead reports this timer's started flag.
        agentDeadTimer.StartTimer(30);
    }

    public bool IsAgentDead()
    {
        return agentDeadTimer.started;
    }

    public void Enable()
    {
        // A fade-in that is already running is left alone, so repeated calls don't restart it.
        if (_fadeIn)
        {
            return;
        }

        if (FadeIn)
        {
            _fadeIn = true;
        }

        _fadeOut = false;
        isDisplayed = true;
        rootGameObject.SetActive(true);
        // Starts at alpha 0 when fading in, otherwise fully visible.
        currentAlpha = FadeIn ? 0.0f : 1.0f;
        SetAlpha(currentAlpha);
        // Both timers restart so the new message gets its full display time.
        displayElapsed = 0.0f;
        elapsed = 0.0f;
    }

    public void Disable()
    {
        if (!isDisplayed)
        {
            return;
        }

        cannotInterrupt = false;
        if (messageQueue.Count != 0)
        {
            // The lock is lifted for this call so AddAngelaMessage does not drop the dequeued
            // message, then it is restored. Because cannotInterrupt was just cleared, the message
            // is shown rather than queued again. In tutorial mode or during a boss session it is
            // still dropped.
            bool locked = _isLock;
            if (_isLock)
            {
                _isLock = false;
            }
            AddAngelaMessage(messageQueue.Dequeue());

            _isLock = locked;
        }
        else
        {
            if (_fadeOut)
            {
                return;
            }

            if (FadeOut)
            {
                // isDisplayed stays true until EffectEnd finishes the fade.
                _fadeOut = true;
            }
            else
            {
                isDisplayed = false;
                ForceDisable();
            }
            _fadeIn = false;
            elapsed = 0f;
            _pointerEntered = false;
            messageOutline.enabled = false;
            if (_Canvas)
            {
                _Canvas.sortingOrder = _defaultCanvasOrder;
                _Canvas.gameObject.GetComponent<RectTransform>().localPosition = _defaultPos;
            }
        }
    }

    /// <summary>
    /// Leaves isDisplayed as it is; the callers in this class clear it themselves.
    /// </summary>
    public void ForceDisable()
    {
        rootGameObject.SetActive(false);
        _pointerEntered = false;
        messageOutline.enabled = false;
    }

    /// <summary>
    /// elapsed is not reset, so the fade-in resumes from the fade-out's elapsed time. For example,
    /// stopping 0.3 s into a 1 s fade-out with fadeInTime 0.5 gives an alpha of about 0.6 on the
    /// next frame.
    /// </summary>
    public void ReEnable()
    {
        displayElapsed = 0.0f;
        if (_fadeOut)
        {
            _fadeOut = false;
            _fadeIn = true;
        }
    }

    private float elapsed;
    private float displayElapsed;
    private float currentAlpha;

    /// <summary>
    /// A linear ramp on unscaled time. With maxTime 0.5 and 0.2 s elapsed, a fade-in gives alpha
    /// 0.4; with maxTime 1 and 0.25 s elapsed, a fade-out gives 0.75. At the end, alpha snaps to 1
    /// or 0, elapsed resets and EffectEnd runs.
    /// </summary>
    public void FadeEffect(bool isFadeIn, float maxTime)
    {
        var end = false;
        elapsed += Time.unscaledDeltaTime;
        if (elapsed >= maxTime)
        {
            end = true;
            if (isFadeIn)
            {
                currentAlpha = 1;
            }
            else
            {
                currentAlpha = 0;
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
                currentAlpha = 1.0f - elapsed / maxTime;
            }
        }

        SetAlpha(currentAlpha);

        if (end)
        {
            elapsed = 0.0f;
            EffectEnd();
        }
    }

    /// <summary>
    /// Only the end of a fade-out hides the panel. After a fade-in, the panel stays until the
    /// display timer runs out.
    /// </summary>
    public void EffectEnd()
    {
        if (_fadeOut)
        {
            isDisplayed = false;
            ForceDisable();
        }

        _fadeIn = false;
        _fadeOut = false;
    }

    public void OnLanguageChanged()
    {
    }

    public void OnPointerEnter()
    {
        _pointerEntered = true;
        messageOutline.enabled = true;
    }

    public void OnPointerExit()
    {
        _pointerEntered = false;
        messageOutline.enabled = false;
    }

    public void TutorialNarration(string desc, bool isUp = false)
    {
        // Clearing comes first because Disable resets the canvas order and position, which would
        // undo the settings made below.
        ClearAngelaMessage();
        if (_Canvas)
        {
            // Keeps the canvas above its default order until Disable or OnDisable restores it.
            _Canvas.sortingOrder = 4020;
            if (isUp)
            {
                _Canvas.gameObject.GetComponent<RectTransform>().localPosition = UpPos;
            }
        }
        _pointerEntered = false;
        messageOutline.enabled = false;
        cannotInterrupt = true;
        currentMessage = desc;
        messageText.text = currentMessage;
        // Enable still runs after ClearAngelaMessage has started a fade-out, because Disable
        // cleared _fadeIn and Enable cancels _fadeOut.
        Enable();
    }
}
