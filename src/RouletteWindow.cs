/*
 * Runs a slot-machine style roulette that picks one worker for a creature. OpenWindowLocal or
 * OpenWindowGlobal pauses play, gathers eligible agents and officers, and stacks a RouletteItem
 * row for each. OnClickConfirm clones the panel and starts a chain of unscaled timers (prewarm,
 * loop, end), which Update uses to scroll the two panels end to end, first speeding up and then
 * slowing down. When the end timer expires, scrolling snaps to a row boundary, a UI raycast at
 * raycastObject selects the item under it, and OnSelectedItemEffectEnd hands its worker to the
 * stored callback. OnCalled(int) starts a filter fade. When a fade-out ends, Update calls
 * OnCalled(), which hides the window once it is closed and throws away the clone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RouletteWindow : MonoBehaviour, IAnimatorEventCalled
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened window.
    /// </summary>
    private static RouletteWindow _currentWindow;
    public static RouletteWindow currentWindow { get { return _currentWindow; } }

    public GameObject integrate;
    public RectTransform panel;
    public GameObject textItem;

    public Button ConfirmButton;
    public Button CancelButton;

    public GameObject OnInvalidPanel;

    public Image filterRenderer;
    public Sprite filterNormal;
    public Sprite filterWorkerSelected;

    public Text currentIndexDisplay_Debug;
    public ScrollRect scrollArea;

    public Animator anim;

    public GameObject raycastObject;

    /// <summary>
    /// The stored instance is invoked at most once and then cleared in OnSelectedItemEffectEnd.
    /// </summary>
    public delegate void OnSelectedEvent(WorkerModel target);
    OnSelectedEvent selectedEvent;

    public AudioSource audioSrc;
    public AudioClip openSound;
    public AudioClip closeSound;
    public AudioClip tickSound;
    public AudioClip selectSound;

    public Text title;

    /// <summary>
    /// While running, current is the panel being scrolled and spare is the panel kept exactly posy
    /// below it. RunPanel swaps the two each time current wraps.
    /// </summary>
    RectTransform current;
    RectTransform spare;

    [NonSerialized]
    List<WorkerModel> workerlist = new List<WorkerModel>();
    List<RouletteItem> list = new List<RouletteItem>();
    List<RouletteItem> copiedList = new List<RouletteItem>();

    IRouletteWindowMessage _currentCaller;
    IRouletteWindowMessage currentCaller
    {
        get { return _currentCaller; }
        set
        {
            _currentCaller = value;
            Debug.Log(value);
        }
    }

    /// <summary>
    /// Minimum and maximum length, in seconds, of the loop phase. A value is drawn at random when
    /// prewarm ends.
    /// </summary>
    public Vector2 loopRange;
    float _looping = 0f;

    /// <summary>
    /// Set on the first confirm so a second click cannot start another spin. Cleared each time the
    /// window opens.
    /// </summary>
    bool shooted = false;
    float looping
    {
        get
        {
            return _looping; 
        }
    }

    public float anchorMax = 2000f;
    public float rouletteMaskHeight = 240f;
    [Space(5)]
    public float unitRectHeight = 80f;

    [Space(5)]
    public Vector2 loopSpeedRange;

    /// <summary>
    /// Only during the loop timer, speed rises linearly from x to y over the first half and falls
    /// back to x over the second half. For example, with maxTime 4 both elapsed 1 and elapsed 3
    /// give the midpoint of x and y. Outside the loop phase it returns x.
    /// </summary>
    public float loopSpeed
    {
        get
        {
            if (loopTimer.started)
            {
                if (loopTimer.elapsed < loopTimer.maxTime / 2f)
                {
                    return Mathf.Lerp(loopSpeedRange.x, loopSpeedRange.y, loopTimer.elapsed / (loopTimer.maxTime / 2f));
                }
                return Mathf.Lerp(loopSpeedRange.y , loopSpeedRange.x , (loopTimer.elapsed - (loopTimer.maxTime / 2f)) / (loopTimer.maxTime / 2f));
            }
            return loopSpeedRange.x;
        }
    }

    /// <summary>
    /// Distance moved per frame, since RunPanel adds it once per Update without delta time. Prewarm
    /// ramps it from 0 to x over prewarm seconds and the end phase ramps it from x to 0 over
    /// endTime. Mathf.Lerp clamps its factor, so if the end timer runs longer than endTime the
    /// speed stays at 0 until that timer expires.
    /// </summary>
    float speed
    {
        get
        {
            if (prewarmTimer.started)
            {
                return Mathf.Lerp(0f, loopSpeedRange.x, prewarmTimer.elapsed / prewarm);
            }
            if (endTimer.started)
            {
                return Mathf.Lerp(loopSpeedRange.x, 0f, endTimer.elapsed / endTime);
            }
            return loopSpeed;
        }
    }

    [Space(10)]
    public Vector2 stopTime;

    [HideInInspector]
    public Vector3 CameraPos;

    [NonSerialized]
    public CreatureModel currentTarget;

    [Space(5)]
    public float prewarm = 1f;
    public float endTime = 2f;
    public float speedFactor = 1f;

    /// <summary>
    /// When true, a finished selection closes the window. OnStageStart and OnClose set it back to
    /// true.
    /// </summary>
    public bool autoClose = true;

    // Finding
    public float findingTime = 0.5f;
    /// <summary>
    /// Total height of the rows built by InitList. This is the distance at which the two panels
    /// wrap.
    /// </summary>
    float posy;
    bool isRunning = false;
    /// <summary>
    /// Drawn at random on confirm. It is read only by the debug readout.
    /// </summary>
    int targetIndex;
    /// <summary>
    /// The y position at which the snapping movement stops.
    /// </summary>
    float moveTarget;
    float moveElap;
    bool isFinding = false;
    GameObject copied;
    bool isOrigin = true;
    bool startedRun = false;

    int maxIndex
    {
        get
        {
            return list.Count;
        }
    }


    UnscaledTimer prewarmTimer = new UnscaledTimer();
    UnscaledTimer loopTimer = new UnscaledTimer();
    UnscaledTimer endTimer = new UnscaledTimer();
    UnscaledTimer tickSoundTimer = new UnscaledTimer();

    UnscaledTimer filterTransTimer = new UnscaledTimer();
    public float filterTransTime = 0.5f;

    bool isTransBright = true;

    /// <summary>
    /// Seconds between ticks. Prewarm lerps it from tickFreqDef down to tickFreqMin, the loop phase
    /// holds it at the minimum, and the end phase grows it from min toward min+def. With the
    /// defaults 0.3 and 0.1, halfway through the end phase gives 0.1 + 0.15 = 0.25 s.
    /// </summary>
    float tickSoundFreq
    {
        get
        {
            if (prewarmTimer.started)
            {
                return Mathf.Lerp(tickFreqDef, tickFreqMin, prewarmTimer.elapsed / prewarmTimer.maxTime);
            }
            if (loopTimer.started)
            {
                return tickFreqMin;
            }
            if (endTimer.started)
            {
                return tickFreqMin + tickFreqDef * (endTimer.elapsed / endTimer.maxTime);
            }
            return tickFreqDef;
        }
    }

    public float tickSoundFreqScaler = 1f;
    public float tickFreqDef = 0.3f;
    public float tickFreqMin = 0.1f;

    /// <summary>
    /// Resets the per-stage state and hides both the window body and the filter until a window is
    /// opened.
    /// </summary>
    void Awake()
    {
        _currentWindow = this;
        OnStageStart();
        integrate.SetActive(false);
        filterRenderer.gameObject.SetActive(false);
    }

    void SetLooping()
    {
        _looping = UnityEngine.Random.Range(loopRange.x, loopRange.y);
    }

    private void Update()
    {
        // A bright fade raises the filter's alpha from 0 to 1. A dark fade lowers it from 1 to 0,
        // then hides the filter and calls OnCalled() to finish closing.
        if (filterTransTimer.started)
        {
            if (filterTransTimer.RunTimer())
            {
                if (!isTransBright)
                {
                    filterRenderer.gameObject.SetActive(false);
                    OnCalled();
                }
                else
                {
                    SetFilterAlpha(1);
                }
            }
            else
            {
                if (isTransBright)
                {
                    SetFilterAlpha(filterTransTimer.elapsed / filterTransTimer.maxTime);
                }
                else
                {
                    SetFilterAlpha(1f - (filterTransTimer.elapsed / filterTransTimer.maxTime));
                }
            }
        }

        // Each tick restarts the timer with the current interval, so the ticks speed up and slow
        // down along with the spin phases.
        if (tickSoundTimer.started && tickSoundTimer.RunTimer())
        {
            tickSoundTimer.StartTimer(tickSoundFreq * tickSoundFreqScaler);
            audioSrc.PlayOneShot(tickSound);
        }
        if (current != null)
        {
            currentIndexDisplay_Debug.text = targetIndex + " " + (int)(current.anchoredPosition.y / unitRectHeight +1) + " " + current.anchoredPosition.y;
        }
        // When RunTimer reports the end of a phase, the next phase starts. The order is prewarm,
        // then loop, then end.
        if (prewarmTimer.started && prewarmTimer.RunTimer())
        {
            SetLooping();
            loopTimer.StartTimer(looping);
        }

        if (loopTimer.started && loopTimer.RunTimer())
        {
            endTimer.StartTimer(UnityEngine.Random.Range(stopTime.x, stopTime.y));
        }

        // The early return means the snapping movement starts on the next frame and not on this
        // one.
        if (endTimer.started && endTimer.RunTimer())
        {
            FindTarget();
            return;
        }

        if (isRunning)
        {
            if (isFinding)
            {
                MoveToFind();
            }
            else
            {
                RunPanel();
            }
        }
    }

    void OnStageStart()
    {
        isRunning = false;
        currentTarget = null;
        autoClose = true;
        startedRun = false;

        OnInvalidPanel.SetActive(false);
    }

    /// <summary>
    /// Moves current upward and keeps spare exactly posy below it, so the two panels form one
    /// continuous loop. When y reaches posy, current resets to 0 and the roles swap, and any
    /// overshoot is dropped. For example, with posy 400 a y of 410 becomes 0, with the new spare at
    /// -400.
    /// </summary>
    void RunPanel()
    {
        float y = current.anchoredPosition.y;
        y += speed * speedFactor;

        if (y >= posy)
        {
            y = 0f;
            RectTransform temp = current;
            current = spare;
            spare = temp;
        }
        current.anchoredPosition = new Vector2(panel.anchoredPosition.x, y);
        spare.anchoredPosition = new Vector2(panel.anchoredPosition.x, y - posy);
    }

    public Vector2 findingSpeed;

    /// <summary>
    /// The step grows from findingSpeed.x to findingSpeed.y over findingTime. Once y reaches
    /// moveTarget it is clamped to it and the run ends.
    /// </summary>
    void MoveToFind()
    {
        moveElap += Time.unscaledDeltaTime;

        float y = current.anchoredPosition.y;
        
        y += Mathf.Lerp(findingSpeed.x, findingSpeed.y, moveElap / findingTime);

        if (y >= moveTarget)
        {
            Debug.Log("Tick stop");
            tickSoundTimer.StopTimer();
            y = moveTarget;
            current.anchoredPosition = new Vector2(panel.anchoredPosition.x, y);
            spare.anchoredPosition = new Vector2(panel.anchoredPosition.x, y - posy);
            OnRunningEnd();
            return;
        }
        
        current.anchoredPosition = new Vector2(panel.anchoredPosition.x, y);
        spare.anchoredPosition = new Vector2(panel.anchoredPosition.x, y - posy);
    }

    void FindTarget()
    {
        isFinding = true;
        Debug.Log("Find");
        float y = current.anchoredPosition.y;

        float index = 0;

        // Rounds to a row boundary. With a row height of 80, y = 130 gives 80 and y = -50 gives
        // 80. For non-negative y the target is at or below y, so with a positive findingSpeed the
        // first MoveToFind step already reaches it and sets y to the boundary.
        if (y >= 0)
        {
            index = ((int)(y / unitRectHeight)) * unitRectHeight;
        }
        else
        {
            index = ((int)(y / unitRectHeight)) * unitRectHeight + unitRectHeight;
        }

        // If the panel already sits on a boundary, the run ends at once and no snapping movement
        // happens.
        if (y == index)
        {
            OnRunningEnd();
            return;
        }

        moveTarget = index;
    }

    void OnRunningEnd()
    {
        Debug.Log("Tick stop running end");
        tickSoundTimer.StopTimer();
        audioSrc.Stop();
        // Volume stays at 0 until PlaySelectSound sets it back to 1.
        audioSrc.volume = 0f;

        moveTarget = 0f;
        isFinding = false;
        isRunning = false;

        moveElap = 0;
        CheckRaycast();
    }

    /// <summary>
    /// Converts raycastObject's world position to screen coordinates through the UI camera and
    /// raycasts all UI at that point. Only the first hit that has a RouletteItem is selected. If no
    /// hit has one, nothing is selected.
    /// </summary>
    private void CheckRaycast()
    {
        RectTransform rct = raycastObject.GetComponent<RectTransform>();
        Camera UICamera = UIActivateManager.instance.UICamera;

        Vector2 screenPos;
        List<RaycastResult> results = new List<RaycastResult>();
        PointerEventData p = new PointerEventData(EventSystem.current);

        screenPos = RectTransformUtility.WorldToScreenPoint(UICamera, rct.position);
        Debug.Log(screenPos);
        p.position = new Vector2(screenPos.x, screenPos.y);

        UnityEngine.EventSystems.EventSystem.current.RaycastAll(p, results);

        foreach(RaycastResult result in results)
        {
            Debug.Log(result.gameObject.name);
            RouletteItem item = result.gameObject.GetComponent<RouletteItem>();
            if(item != null)
            {
                item.OnSelected();
                return;
            }
        }
    }

    void CheckProcess()
    {
        float y = panel.anchoredPosition.y;

        List<RouletteItem> l = null;

        if (y < 0)
        {
            l = copiedList;
            y += posy;
        }
        else
        {
            l = list;
        }

        int i = (int)(y / unitRectHeight);

        i = ++i % maxIndex;

        l[i].OnSelected();
    }

    
    public void CallerSet(IRouletteWindowMessage caller)
    {
        currentCaller = caller;
    }

    public void PlaySelectSound()
    {
        audioSrc.volume = 1f;
        audioSrc.PlayOneShot(selectSound);
    }

    /// <summary>
    /// The callback is cleared after use so a later selection cannot call it again.
    /// </summary>
    public void OnSelectedItemEffectEnd(RouletteItem item)
    {
        WorkerModel worker = item.GetModel();

        if (selectedEvent != null)
        {
            selectedEvent(worker);
            selectedEvent = null;
        }

        if (autoClose)
        {
            OnClose();
        }
    }

    /// <summary>
    /// Resets the per-open state and destroys the rows left from the previous open. It also pauses
    /// play under the ROULETTE pause, sets the animator's Open flag, sends TurnOffUI and stops
    /// camera movement, which OnClose releases. Alpha starts at 0 so the bright fade begins from
    /// transparent.
    /// </summary>
    void OnOpenWindowPrev()
    {
        shooted = false;
        ConfirmButton.interactable = true;
        workerlist.Clear();
        foreach (RouletteItem item in list)
        {
            Destroy(item.gameObject);
        }
        list.Clear();
        scrollArea.enabled = true;
        isOrigin = true;

        moveTarget = 0f;
        moveElap = 0f;
        isFinding = false;
        integrate.SetActive(true);
        filterRenderer.gameObject.SetActive(true);
        OnInvalidPanel.SetActive(false);

        PlaySpeedSettingUI.instance.OnPause(PAUSECALL.ROULETTE);

        anim.SetBool("Open", true);
        ConfirmButton.interactable = true;
        CancelButton.interactable = true;
        OnFilterDefault();
        Notice.instance.Send(NoticeName.TurnOffUI);
        audioSrc.PlayOneShot(openSound);
        SetFilterAlpha(0);
        CameraMover.instance.StopMove();
    }

    public void SetFilterAlpha(float alpha)
    {
        Color c = filterRenderer.color;
        c.a = alpha;
        filterRenderer.color = c;
    }

    public void OpenWindowLocal(CreatureModel creature, Sefira range, OnSelectedEvent del)
    {
        currentTarget = creature;
        OnOpenWindowPrev();
        Sefira r = range;
        // Agents are skipped if they are inactive, dead, panicking, crazy, in an uncontrollable
        // action or carrying the DEATH_ANGEL_BETRAYER buff. Officers are checked only for death,
        // panic and uncontrollable action.
        foreach (AgentModel agent in r.agentList)
        {
            if (!agent.activated)
                continue;
            if (agent.IsDead())
                continue;
            if (agent.IsPanic())
                continue;
            if (agent.IsCrazy())
                continue;
            if (agent.unconAction != null)
                continue;
            if (agent.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER))
                continue;

            workerlist.Add(agent);
        }
        foreach (OfficerModel officer in r.officerList)
        {
            if (officer.IsDead())
                continue;
            if (officer.IsPanic())
                continue;
            if (officer.unconAction != null)
                continue;
            workerlist.Add(officer);
        }
        

        // With no eligible workers, the invalid panel is shown and Confirm is disabled. InitList
        // then builds no rows.
        if (!CheckValidate())
        {
            OnInvalid();
        }
        InitList();
        // With exactly one candidate there is no spin. The run state is cleared, both buttons are
        // disabled and the only row is selected directly.
        if (list.Count == 1)
        {
            tickSoundTimer.StopTimer();
            audioSrc.Stop();
            audioSrc.volume = 0f;

            moveTarget = 0f;
            isFinding = false;
            isRunning = false;

            moveElap = 0;
            ConfirmButton.interactable = false;
            CancelButton.interactable = false;
            list[0].OnSelected();
        }

        // A null del leaves any earlier callback in place.
        if (del != null)
        {
            selectedEvent = del;
        }
    }

    /// <summary>
    /// Works like OpenWindowLocal, but takes candidates from every agent and officer and uses the
    /// same eligibility filters.
    /// </summary>
    public void OpenWindowGlobal(CreatureModel creature, OnSelectedEvent del)
    {
        currentTarget = creature;
        OnOpenWindowPrev();
        foreach (AgentModel agent in AgentManager.instance.GetAgentList())
        {
            if (!agent.activated)
                continue;
            if (agent.IsDead())
                continue;
            if (agent.IsPanic())
                continue;
            if (agent.IsCrazy())
                continue;
            if (agent.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER))
                continue;
            if (agent.unconAction != null)
                continue;
            workerlist.Add(agent);
        }
        foreach (OfficerModel officer in OfficerManager.instance.GetOfficerList())
        {
            if (officer.IsDead())
                continue;
            if (officer.IsPanic())
                continue;
            if (officer.unconAction != null)
                continue;
            workerlist.Add(officer);
        }

        if (!CheckValidate())
        {
            OnInvalid();
        }
        InitList();
        if(list.Count == 1)
        {
            tickSoundTimer.StopTimer();
            audioSrc.Stop();
            audioSrc.volume = 0f;

            moveTarget = 0f;
            isFinding = false;
            isRunning = false;

            moveElap = 0;
            ConfirmButton.interactable = false;
            CancelButton.interactable = false;
            list[0].OnSelected();
        }

        if (del != null)
        {
            selectedEvent = del;
        }
    }


    bool CheckValidate()
    {
        if (workerlist.Count == 0)
            return false;

        return true;
    }

    void OnInvalid()
    {
        OnInvalidPanel.SetActive(true);
        ConfirmButton.interactable = false;
    }

    void SetTarget()
    {
        targetIndex = UnityEngine.Random.Range(0, maxIndex);
    }

    /// <summary>
    /// Stacks rows downward from y 0, each at -posy, adding up each row's real height. Three rows
    /// of height 80 sit at 0, -80 and -160, which gives posy 240. The panel is then sized to that
    /// total and moved back to y 0.
    /// </summary>
    void InitList()
    {
        posy = 0f;
        foreach(WorkerModel worker in workerlist)
        {
            GameObject go = Instantiate(textItem);
            RouletteItem item = go.GetComponent<RouletteItem>();
            RectTransform rc = item.rect;
            item.Init(worker);

            go.transform.SetParent(panel);
            go.transform.localScale = Vector3.one;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localPosition = Vector3.zero;

            rc.anchoredPosition = new Vector2(0f, -posy);
            list.Add(item);

            posy += rc.rect.height;
        }
        panel.sizeDelta = new Vector2(panel.sizeDelta.x, posy);
        panel.anchoredPosition = new Vector2(panel.anchoredPosition.x, 0);
    }

    

    /// <summary>
    /// Clones the panel once per spin. OnCalled() clears the clone so the next spin makes a fresh
    /// one. Each cloned item is initialised again with the model at the same index, which requires
    /// the clone to have at least maxIndex items. The clone becomes spare and the original panel
    /// becomes current.
    /// </summary>
    void CopyForRun()
    {
        if (copied != null)
            return;
        copiedList.Clear();

        GameObject go = Instantiate(panel.gameObject);
        foreach(Transform child in go.transform)
        {
            RouletteItem item = child.GetComponent<RouletteItem>();
            if (item != null)
            {
                copiedList.Add(item);
            }
        }
        for(int i=0; i< maxIndex; i++)
        {
            copiedList[i].Init(list[i].GetModel());
        }


        go.transform.SetParent(panel.parent);
        go.transform.localScale = Vector3.one;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localPosition = Vector3.zero;
        copied = go;
        spare = go.GetComponent<RectTransform>();
        current = panel;
    }

    public void OnClickConfirm()
    {
        if (shooted) return;

        shooted = true;
        ConfirmButton.interactable = false;
        // CopyForRun must run before isRunning is set, because RunPanel in Update moves both
        // current and spare.
        SetTarget();
        CopyForRun();
        scrollArea.enabled = false;
        isRunning = true;
        prewarmTimer.StartTimer(prewarm);
        startedRun = true;
        CancelButton.interactable = false;
        foreach(RouletteItem item in list)
        {
            item.StartRoulette();
        }
        foreach(RouletteItem item in copiedList)
        {
            item.StartRoulette();
        }

        tickSoundTimer.StartTimer(tickSoundFreq * tickSoundFreqScaler);


        
    }

    public void OnClickCancel()
    {
        OnClose();
    }

    /// <summary>
    /// Runs both on cancel and, through autoClose, after a selection, so the caller's
    /// RouletteCancel is called in both cases. Only the animator flag is cleared here. Hiding the
    /// window and resuming play wait for OnCalled().
    /// </summary>
    public void OnClose()
    {
        if (currentCaller != null)
        {
            currentCaller.RouletteCancel();
            currentCaller = null;
        }

        anim.SetBool("Open", false);

        moveTarget = 0f;
        isRunning = false;

        moveElap = 0;
        

        autoClose = true;
        OnFilterDefault();
        audioSrc.PlayOneShot(closeSound);
        CameraMover.instance.ReleaseMove();
    }


    public void OnCalled()
    {
        // The window is hidden and play resumed only once the Open flag is off. The clone and the
        // caller are cleared on every call.
        if (!anim.GetBool("Open"))
        {
            integrate.SetActive(false);
            PlaySpeedSettingUI.instance.OnResume(PAUSECALL.ROULETTE);
        }

        if (copied != null)
        {
            Destroy(copied);

            copied = null;
        }
        copiedList.Clear();
        currentCaller = null;
    }
    /// <summary>
    /// 0 starts a bright fade and 1 starts a dark fade. Any other value is ignored.
    /// </summary>
    public void OnCalled(int i)
    {
        switch (i)
        {
            case 0:
                filterTransTimer.StartTimer(filterTransTime);
                isTransBright = true;
                break;
            case 1:
                filterTransTimer.StartTimer(filterTransTime);
                isTransBright = false;
                break;
            default:
                break;
        }
    }

    #region AnimatorCalled

    public void AgentReset()
    {
    }

    public void SimpleReset()
    {
    }

    public void AnimatorEventInit()
    {
    }

    public void CreatureAnimCall(int i, CreatureBase script)
    {
    }

    public void AttackCalled(int i)
    {
    }

    public void AttackDamageTimeCalled()
    {
    }

    public void SoundMake(string src)
    {
    }

    #endregion

    public void OnFilterSelected()
    {
        filterRenderer.sprite = filterWorkerSelected;
    }

    public void OnFilterDefault()
    {
        filterRenderer.sprite = filterNormal;
    }
}
