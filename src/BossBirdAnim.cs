/*
 * Drives the boss bird's visuals and feeds animation events back to the BossBird script.
 * NarrationUI plays narrations one at a time from a queue: a timed fade-in, hold and fade-out,
 * with the game paused until the queue runs dry. RangeAttackController switches laser particles on
 * one at a time after random delays and fires them once the last is active. The outer component
 * ties these together. It receives BossBird via SetScript before use, forwards Update and
 * FixedUpdate to the two helpers, and turns numeric animation-event codes from OnCalled and
 * AttackCalled into BossBird callbacks or spawned effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine;

public class BossBirdAnim : CreatureAnimEventCalled {

    /// <summary>
    /// One narration request: the text, how long it holds after fading in, the state used to pick
    /// its image, a callback for when it ends and an optional callback fired once its fade-out
    /// begins.
    /// </summary>
    public class NarrationData
    {
        public string narrationText;
        public BossBird.NarrationState narrationState;
        public float narrationTime;
        public NarrationUI.NarrationEndEvent endEvent;
        public NarrationUI.FadeOutEvent fadeEvent;

        public NarrationData(string text, float time, NarrationUI.NarrationEndEvent endEvent, BossBird.NarrationState state)
        {
            this.narrationText = text;
            this.narrationTime = time;
            this.endEvent = endEvent;
            this.narrationState = state;
        }
    }

    [System.Serializable]
    public class NarrationUI
    {
        
        [System.Serializable]
        public class NarrationImage
        {
            public Sprite Rendererd;
            public BossBird.NarrationState state;
        }
        
        /// <summary>
        /// The end callback of the narration on screen; it is invoked and then cleared or replaced
        /// by tempSave when the timer finishes.
        /// </summary>
        private NarrationEndEvent endEvent;
        /// <summary>
        /// Holds an end callback passed in while endEvent is still pending, so it becomes endEvent
        /// only after the current one has fired; there is a single slot.
        /// </summary>
        private NarrationEndEvent tempSave;

        public delegate void NarrationEndEvent();
        public delegate void FadeOutEvent();
        public enum NarrationDisplayState
        {
            FADEIN,
            DISPLAY,
            FADEOUT
        };


        public List<NarrationImage> narrationImages;
        public float FadeInTime;
        public float FadeOutTime;
        public CanvasGroup canvasGroup;

        public GameObject root;
        public NarrationDisplayState displayState;

        public Text narrationText;
        public Image imageRendered;

        public Gradient FadeInGrad;
        public Gradient FadeOutGrad;
        public UnscaledTimer narrationTimer = new UnscaledTimer();

        /// <summary>
        /// Non-null while a narration runs; SetNarration(NarrationData) queues new requests instead
        /// of interrupting while it is set.
        /// </summary>
        private NarrationData currentDisplaying = null;
        private Queue<NarrationData> waitQueue = new Queue<NarrationData>();
        private NarrationData wait = null;


        public FadeOutEvent fadeOutEvent {
            get { return _fadeoutEvent; }
            set { _fadeoutEvent = value; }
        }
        private FadeOutEvent _fadeoutEvent;
        private bool isWaitingNext = false;
        

        public bool IsWaitingNext
        {
            get { return isWaitingNext; }
            set { isWaitingNext = value; }
        }

        public void SetState(bool state)
        {
            root.SetActive(state);
        }

        /// <summary>
        /// Linear search that returns the first entry whose state matches, or null when
        /// narrationImages has none.
        /// </summary>
        NarrationImage GetImage(BossBird.NarrationState state)
        {
            NarrationImage currentClip = null;
            foreach (NarrationImage current in narrationImages)
            {
                if (current.state == state)
                {
                    currentClip = current;
                    break;
                }
            }
            return currentClip;
        }

        /// <summary>
        /// The timer spans fade-in, hold and fade-out, e.g. 3 s hold with 0.5 s in and 1 s out
        /// gives 4.5 s.
        /// </summary>
        private float GetTotalTime(float displayTime)
        {
            return displayTime +  FadeInTime + FadeOutTime;
        }


        /// <summary>
        /// Precondition: currentDisplaying must already be set, because its state picks the sprite;
        /// both callers set it just before calling.
        /// </summary>
        public void SetNarration(string text, float time, NarrationEndEvent endEvent)
        {
            canvasGroup.alpha = 1;
            root.SetActive(true);
            narrationText.text = text;
            narrationTimer.StartTimer(GetTotalTime(time));
            imageRendered.color = FadeInGrad.Evaluate(0);
            // Every NarrationState that is displayed needs an entry in narrationImages, or
            // GetImage returns null and this line throws.
            imageRendered.sprite = GetImage(currentDisplaying.narrationState).Rendererd;
            // Each narration that starts pauses play here; OnResume is called only when one ends
            // with the queue empty.
            PlaySpeedSettingUI.instance.OnPause(PAUSECALL.INGAMEEFFECT);
            if (this.endEvent != null)
            {
                tempSave = endEvent;
            }
            else
            {
                this.endEvent = endEvent;
            }
        }

        /// <summary>
        /// Entry point for new narrations: starts at once when idle, otherwise waits in FIFO order
        /// behind the current one.
        /// </summary>
        public void SetNarration(NarrationData data)
        {
            // The root and full alpha are restored even when the request is only queued, undoing
            // any canvas fade already under way.
            root.SetActive(true);
            canvasGroup.alpha = 1;
            if (currentDisplaying != null)
            {
                waitQueue.Enqueue(data);
            }
            else
            {
                currentDisplaying = data;
                isWaitingNext = false;
                SetNarration(currentDisplaying.narrationText, currentDisplaying.narrationTime, currentDisplaying.endEvent);
            }
        }

        


        /// <summary>
        /// Must run every frame while a narration shows; colours are derived from elapsed time
        /// rather than accumulated, so skipped frames don't drift.
        /// </summary>
        public void OnUpdate()
        {
            if (narrationTimer.started)
            {
                // Fade-in maps elapsed time onto the gradient, e.g. FadeInTime 0.5 and elapsed
                // 0.25 evaluate FadeInGrad at 0.5.
                if (narrationTimer.elapsed <= FadeInTime)
                {
                    imageRendered.color = FadeInGrad.Evaluate(narrationTimer.elapsed / FadeInTime);
                }
                else if (narrationTimer.elapsed >= narrationTimer.maxTime - FadeOutTime)
                {
                    
                    // Fade-out starts at maxTime minus FadeOutTime; with maxTime 4.5 and
                    // FadeOutTime 1, elapsed 4.0 gives fadeOutDisplayInTime 0.5 and a ratio of
                    // 0.5.
                    float fadeOutStartTime = narrationTimer.maxTime - FadeOutTime;
                    float elapsedTimeForFade = (narrationTimer.elapsed - (narrationTimer.maxTime- fadeOutStartTime));
                    float fadeOutDisplayInTime = (narrationTimer.elapsed - fadeOutStartTime);

                    // Both fade callbacks are cleared after the call so they fire once, although
                    // this branch runs on every frame of the fade-out.
                    if (fadeOutEvent != null)
                    {
                        fadeOutEvent();
                        fadeOutEvent = null;
                    }

                    if (currentDisplaying.fadeEvent != null)
                    {
                        currentDisplaying.fadeEvent();
                        currentDisplaying.fadeEvent = null;
                    }


                    // With nothing queued the whole canvas group fades, text included. With a
                    // follow-up waiting, only the image fades along FadeOutGrad, so the panel
                    // stays up for the next narration.
                    if (waitQueue.Count == 0)
                    {
                        canvasGroup.alpha = 1 - (fadeOutDisplayInTime / FadeOutTime);
                    }
                    else
                    {
                        imageRendered.color = FadeOutGrad.Evaluate(fadeOutDisplayInTime / FadeOutTime);
                    }
                    
                }

                // currentDisplaying is cleared after the end callback, so a callback that adds
                // narration queues it and it starts below.
                if (narrationTimer.RunTimer())
                {
                    // The root is hidden first; if another narration follows, SetNarration below
                    // activates it again in the same frame.
                    SetState(false);
                    if (endEvent != null)
                    {
                        endEvent();
                        // A callback saved in tempSave while this one was pending takes over as
                        // the next end event.
                        if (tempSave != null)
                        {
                            endEvent = tempSave;
                            tempSave = null;
                        }
                        else
                        {
                            endEvent = null;
                        }
                    }
                    currentDisplaying = null;

                    // The next queued narration becomes current and restarts the timer, so play
                    // stays paused across a chain of narrations.
                    if (waitQueue.Count > 0)
                    {
                        wait = waitQueue.Dequeue();
                        currentDisplaying = wait;
                        SetNarration(wait.narrationText, wait.narrationTime, wait.endEvent);
                        wait = null;
                    }
                    else
                    {
                        PlaySpeedSettingUI.instance.OnResume(PAUSECALL.INGAMEEFFECT);

                    }

                    
                }
            }
        }

    }
    /// <summary>
    /// Staged laser volley: Shoot starts a random delay, each expiry activates the next particle in
    /// list order, and after the last one the enable callback fires and every particle shoots.
    /// </summary>
    [System.Serializable]
    public class RangeAttackController
    {
        public delegate void OnAllEnabled();
        private OnAllEnabled enableEvent;
        public GameObject rootGameObject;
        public BossBird.LaserMode mode;
        /// <summary>
        /// Delay range in seconds for each activation step; Random.Range on floats includes both
        /// ends, so (0,0) means no delay.
        /// </summary>
        public Vector2 enableTimeRandRange = new Vector2(0,0);
        public List<LaserParticleEffect> particles;
        public List<AnimationCurve> laserCurve;
        private Timer enableTimer = new Timer();
        private float currentLifeTime = 0;
        private int index = 0;
        private BossBird script;
        private Vector2 currentTargetPos = Vector2.zero;
        private List<BossBird.LaserAttackTargetData> data = null;
        public void SetScript(BossBird script)
        {
            this.script = script;
        }

        /// <summary>
        /// Single-target volley: all particles later aim at currentTargetPos. The mode is set after
        /// the timer starts, but it is only read once the last particle activates in FixedUpdate.
        /// </summary>
        public void Shoot(float time, Vector2 currentTargetPos)
        {
            this.rootGameObject.SetActive(true);
            this.currentLifeTime = time;
            this.index = 0;
            this.currentTargetPos = currentTargetPos;
            StartRandEnable();
            this.mode = BossBird.LaserMode.ONLY_ONE;
        }

        public void SetAllEnable(OnAllEnabled e)
        {
            this.enableEvent = e;
        }

        /// <summary>
        /// Multi-target volley: the list is kept, and each target later gets its own set of
        /// distinct particles.
        /// </summary>
        public void Shoot(float time, List<BossBird.LaserAttackTargetData> data)
        {
            this.data = data;
            rootGameObject.SetActive(true);
            this.currentLifeTime = time;
            this.index = 0;
            StartRandEnable();
            this.mode = BossBird.LaserMode.MULTIPLE;
        }

        private void StartRandEnable()
        {
            enableTimer.StartTimer( Random.Range(enableTimeRandRange.x, enableTimeRandRange.y));
        }
        /// <summary>
        /// Called once all particles are active; each shot gets a curve drawn at random from
        /// laserCurve, which must not be empty.
        /// </summary>
        private void StartShooting()
        {
            if(mode ==BossBird.LaserMode.ONLY_ONE)
            {
                foreach(LaserParticleEffect effect in particles)
                {
                    AnimationCurve curve = laserCurve[Random.Range(0, laserCurve.Count)];
                    effect.Shoot(currentLifeTime, currentTargetPos, curve);
                }
            }
            else if (mode == BossBird.LaserMode.MULTIPLE)
            {
                // Particle indices are drawn without replacement, so no particle serves two
                // targets. The DamageCount values across all targets must add up to no more than
                // particles.Count; e.g. 6 particles with counts 2 and 3 use 5 and leave one idle.
                List<int> availables = new List<int>();
                for (int i = 0; i < particles.Count; i++)
                {
                    availables.Add(i);
                }
                foreach (BossBird.LaserAttackTargetData targetData in data)
                {
                    List<int> list = new List<int>();
                    for(int i =0; i< targetData.DamageCount; i++)
                    {
                        int randIndex = availables[Random.Range(0, availables.Count)];
                        list.Add(randIndex);
                        availables.Remove(randIndex);
                    }

                    foreach (int i in list)
                    {
                        AnimationCurve curve = laserCurve[Random.Range(0, laserCurve.Count)];
                        LaserParticleEffect effect = particles[i];
                        // Only particles assigned in MULTIPLE mode get the arrival callback, which
                        // reports the target data back to BossBird.
                        effect.SetArrivedEvent(script.OnLaserParticleArrived, targetData);
                        effect.Shoot(currentLifeTime, targetData.savedPosition, curve);
                    }

                }

            }


            

        }

        /// <summary>
        /// Hides the particles and returns them to the local positions recorded in Init; the delay
        /// timer is left as it is.
        /// </summary>
        public void Reset()
        {
            foreach(LaserParticleEffect effect in particles)
            {
                effect.gameObject.SetActive(false);
                effect.ResetPos();
            }
            rootGameObject.SetActive(false);
        }
        /// <summary>
        /// Records each particle's current local position as its home for ResetPos, then hides
        /// everything until a volley starts.
        /// </summary>
        public void Init()
        {
            Debug.Log("Attack Module Init");
            rootGameObject.SetActive(false);
            foreach(LaserParticleEffect effect in particles)
            {
                effect.Init(effect.transform.localPosition);
                effect.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Each time the delay expires, index moves forward one particle. Shooting starts exactly
        /// when index reaches particles.Count; otherwise a new random delay is started.
        /// </summary>
        public void FixedUpdate()
        {
            if (enableTimer.started && enableTimer.RunTimer())
            {
                particles[index++].gameObject.SetActive(true);
                script.MakeSound("laserMove");
                if (index == particles.Count)
                {
                    if(enableEvent != null)
                    {
                        enableEvent();
                    }
                    StartShooting();
                }
                else
                {
                    StartRandEnable();
                }
            }
        }
    };

    public BossBird script;
    public GameObject bossBirdAnim;
    public NarrationUI narration;
    public RangeAttackController rangeAttackController;
    public BossBirdGutScript gutScript;
    public GameObject portalEffect;

    public Transform meleeEffectPosFar;
    public Transform meleeEffectPosNear;

    public Transform ultHandFirst;
    public Transform ultHandSecond;

    public Transform castingEffectPos;
    private GameObject currentCastingEffect;
    public Canvas bigBirdHiding;
    private bool teleportState = false;
    public AnimationClip castingAnim;



    /// <summary>
    /// Targets stored by StartRangeAttack until animation event 200 calls StartShooting, which uses
    /// them once and clears them.
    /// </summary>
    private List<BossBird.LaserAttackTargetData> data = null;
    private Timer castingTimer = new Timer();

    public Timer CastingTimer
    {
        get { return castingTimer; }
    }

    public float TimeFactor = 0.3f;

    /// <summary>
    /// Must be called before the other methods, since they read script. It prepares the laser
    /// controller, hides the hiding canvas and portal, and registers OnAllEnable to run when every
    /// laser particle is active.
    /// </summary>
    public void SetScript(BossBird script)
    {
        this.script = script;
        rangeAttackController.Init();
        rangeAttackController.SetScript(script);
        bigBirdHiding.worldCamera = Camera.main;
        SetHidingCanvas(false);
        gutScript.Init();
        portalEffect.SetActive(false);
       
        rangeAttackController.SetAllEnable(OnAllEnable);
        SetCreatureAnim(false);
    }

    /// <summary>
    /// The gut projectile uses TimeFactor as its time setting; the launch effect uses a separate
    /// left or right prefab, with a fixed rotation only on the right-facing one.
    /// </summary>
    public void ShootGuts(Vector3 destPosGlobal)
    {
        gutScript.Shoot(destPosGlobal, TimeFactor);
        string effectPath = "Effect/Creature/BossBird/Particle/GutShootEffectLeft";
        Vector3 rotVec = new Vector3(0f, 0f, 0f);
        if (script.movable.GetDirection() == UnitDirection.RIGHT)
        {
            effectPath = "Effect/Creature/BossBird/Particle/GutShootEffectRight";
            rotVec = new Vector3(21.889999f, -186.11f, 21.729f);
        }
        GameObject gut = script.MakeEffectGlobalPos(effectPath, gutScript.startPos.position);
        gut.transform.localRotation = Quaternion.Euler(rotVec);

    }

    public void SetCreatureAnim(bool state)
    {
        animator.gameObject.SetActive(state);
    }

	public void Init()
	{
        teleportState = false;
        

    }




    // Use this for initialization
    void Start ()
    {

        narration.SetState(false);

    }

    public void OnAllEnable()
    {
        animator.SetTrigger("Shoot");
    }

    /// <summary>
    /// The narration text is looked up by the state's parameter key, trimmed, then queued or shown
    /// through NarrationUI.
    /// </summary>
    public void DisplayNarration(BossBird.NarrationState state, float time, NarrationUI.NarrationEndEvent endEvent)
    {
        string text = script.GetParamData(BossBird.GetNarrationKeyByEnum(state)).Trim();

        NarrationData data = new NarrationData(text.Trim(), time, endEvent, state);
        narration.SetNarration(data);
    }

    /// <summary>
    /// Same as above, plus a callback that NarrationUI fires once when this narration's fade-out
    /// begins.
    /// </summary>
    public void DisplayNarration(BossBird.NarrationState state, float time, NarrationUI.NarrationEndEvent endEvent,  NarrationUI.FadeOutEvent fEvent)
    {

        string text = script.GetParamData(BossBird.GetNarrationKeyByEnum(state)).Trim();
        NarrationData data = new NarrationData(text.Trim(), time, endEvent, state);
        data.fadeEvent = fEvent;
        narration.SetNarration(data);
    }


    public void SetNarrationNextState(bool state)
    {
        narration.IsWaitingNext = state;
    }

	/// <summary>
	/// Advances the laser activation steps on the physics tick, while narration advances in Update.
	/// </summary>
	protected override void FixedUpdate ()
    {
        base.FixedUpdate();
        rangeAttackController.FixedUpdate();

        if(castingTimer.started && castingTimer.RunTimer())
        {

        }
        
	}

    private void Update()
    {
        narration.OnUpdate();
    }

    /// <summary>
    /// Coroutine that gives each listed agent a new gift made from equipment data 400038, one agent
    /// per frame.
    /// </summary>
    public IEnumerator AttachGifts(List<AgentModel> giftAttachList)
    {
        // The count is taken once, so agents added to the list during the coroutine are skipped.
        int count = giftAttachList.Count;
        for(int i =0; i < count; i++)
        {
            yield return new WaitForEndOfFrame();
            AgentModel temp = giftAttachList[i];
            EGOgiftModel gift = EGOgiftModel.MakeGift(EquipmentTypeList.instance.GetData(400038));
            temp.AttachEGOgift(gift);
        }
    }
    
    public void SetHalfEvent(BossBirdGutScript.HalfEvent e)
    { 
        gutScript.SetHalfArrived(e);
    }

    public void StartRangeAttack(Vector2 targetPos)
    {
        Debug.Log("Attack Module Enable ONLYONE");
        rangeAttackController.Shoot(0.3f, targetPos);
    }

    /// <summary>
    /// Starts the laser animation only; the volley begins when that animation raises event 200.
    /// </summary>
    public void StartRangeAttack(List<BossBird.LaserAttackTargetData> data)
    {
        Debug.Log("Attack Module Enable MULTIPLE");
        script.MakeSound("laserCast");
        this.data = data;
        animator.SetTrigger("Laser");
    }
    /// <summary>
    /// The first event 200 after StartRangeAttack(list) fires the stored targets. With no targets
    /// stored it sets the Shoot trigger instead, and data is cleared either way.
    /// </summary>
    public void StartShooting()
    {
        if (this.data != null)
        {
            rangeAttackController.Shoot(0.3f, this.data);
            SoundMake("laserFire");
        }
        else
        {
            animator.SetTrigger("Shoot");
        }
        this.data = null;
    }

    public void ResetRangeAttack()
    {
        rangeAttackController.Reset();
    }

    public void StartMeleeAttack()
    {
        // An even split between the two melee variants: a float in [0,100) below 50 picks variant
        // 1.
        if (Random.Range(0f, 100f) < 50f)
        {
            animator.SetInteger("Attack", 1);
            script.MakeSound("Attack1");
        }
        else
        {
            animator.SetInteger("Attack", 2);
            script.MakeSound("Attack2");
        }
    }

    /// <summary>
    /// Also stops the casting timer started by StartCasting.
    /// </summary>
    public void OnCancel()
    {
        animator.SetTrigger("Cancel");
        castingTimer.StopTimer();
    }

    public override void AttackDamageTimeCalled()
    {
        script.GiveMeleeDamage();
    }

    public void SetHidingCanvas(bool state)
    {
        bigBirdHiding.gameObject.SetActive(state);
    }

    /// <summary>
    /// Uses activeInHierarchy, so it is also false while a parent of the canvas is inactive.
    /// </summary>
    public bool GetHidingState()
    {
        return bigBirdHiding.gameObject.activeInHierarchy;
    }

    public void StartTeleport()
    {

        Debug.Log("Teleport");
        teleportState = true;
        animator.SetTrigger("Teleport");
        portalEffect.SetActive(true);
        Animator anim =  portalEffect.GetComponent<Animator>();
        anim.SetTrigger("Gate");

    }

    /// <summary>
    /// The casting timer lasts exactly one play of castingAnim.
    /// </summary>
    public void StartCasting()
    {
        castingTimer.StartTimer(castingAnim.length);
        animator.SetTrigger("Casting");

        MakeCastingEffect();
        script.MakeSound("casting");
    }

    /// <summary>
    /// Only ATTRACT and SCALE create an effect; other attack types leave currentCastingEffect
    /// unchanged. OnCastingEnd destroys the effect.
    /// </summary>
    public void MakeCastingEffect()
    {
        BossBird.AttackType currentAttackType = script.GetCurrentAttackType();
        switch (currentAttackType)
        {
            
            case BossBird.AttackType.ATTRACT:
                currentCastingEffect  = script.MakeEffectGlobalPos("Effect/Creature/BossBird/Particle/BossBirdAttractEffect", castingEffectPos.position);
                script.MakeSound("attract");
                break;
            case BossBird.AttackType.SCALE:
                currentCastingEffect = script.MakeEffectGlobalPos("Effect/Creature/BossBird/Particle/ScaleEffect", castingEffectPos.position);
                // The SCALE prefab needs an AnimatorEventScript on its first child, which is given
                // this component as its target.
                AnimatorEventScript sc = currentCastingEffect.transform.GetChild(0).GetComponent<AnimatorEventScript>();
                sc.SetTarget(this);
                break;
        }
    }

    public void StartUltimate()
    {
        animator.SetTrigger("Ultimate");
        script.MakeSound("Ult");
    }
    public void StartLaser()
    {
        animator.SetTrigger("Laser");
    }

    public void OnDie()
    {
        animator.SetTrigger("Dead");
    }

    private void TeleportActivate()
    {
        teleportState = false;
        script.Teleport();
    }

    private void EndTeleport()
    {

        script.EndTeleport();
    }

    private void OnNormalAttackEnd()
    {
        script.EndNormalAttack();
    }

    private void OnPatternAttackEnd()
    {
        script.EndPatternAttack();
    }

    /// <summary>
    /// Codes from animation events. 200 fires the lasers, 100 and 101 run the two teleport steps,
    /// and 0, 1 and 11 end casting. 10 to 13 report an attack's end, and 11 and 13 first clear
    /// casting or the lasers.
    /// </summary>
    public override void OnCalled(int i)
    {
        switch (i)
        {
            case 200:
                StartShooting();
                break;
            case 100:
                TeleportActivate();
                break;
            case 101:
                Debug.Log("101" + teleportState);
                portalEffect.SetActive(false);
                EndTeleport();
                break;
            case 0:
                OnCastingEnd();
                break;
            case 1:
                OnCastingEnd();
                break;
            case 3:
                CameraMover.instance.Recoil(2);
                break;
            case 10: //일반 공격 종료
                OnNormalAttackEnd();
                break;
            case 11: //패턴 공격 종료
                OnCastingEnd();
                OnPatternAttackEnd();
                break;
            case 12:
                OnPatternAttackEnd();
                break;
            case 13:
                ResetRangeAttack();
                OnPatternAttackEnd();
                break;
        }
    }

    /// <summary>
    /// Notifies BossBird before destroying the casting effect; the null check makes repeated end
    /// events harmless.
    /// </summary>
    void OnCastingEnd()
    {
        script.OnCastingEnd();
        if(currentCastingEffect != null)
        {
            MonoBehaviour.Destroy(currentCastingEffect);
            currentCastingEffect = null;
        }
    }

    /// <summary>
    /// Hit-effect codes from attack animation events: 101 to 103 use the melee anchors and 201 and
    /// 202 the two ultimate hand anchors. The path or rotation depends on facing.
    /// </summary>
    public override void AttackCalled(int i)
    {
        UnitDirection currentDirection = script.movable.GetDirection();
        switch (i)
        {
            case 101:
                GameObject firstEffect = script.MakeEffectGlobalPos("Effect/Creature/BossBird/Particle/BossBirdMeleeHit", meleeEffectPosNear.position);
                if(currentDirection == UnitDirection.RIGHT)
                {

                    // Turns the single prefab 180 degrees about y to mirror it when facing right.
                    firstEffect.transform.localRotation = Quaternion.Euler(new Vector3(0f , 180f, 0f));
                }
                break;
            case 102:
                string path = (currentDirection == UnitDirection.RIGHT) ? "Effect/Creature/BossBird/Particle/SlashEffectRight" : "Effect/Creature/BossBird/Particle/SlashEffectLeft";
                GameObject secondEffect = script.MakeEffectGlobalPos(path, meleeEffectPosFar.position);
                break;
            case 103:
                string grapPath = (currentDirection == UnitDirection.RIGHT) ? "Effect/Creature/BossBird/Particle/GrepEffectRight" : "Effect/Creature/BossBird/Particle/GrepEffectLeft";
                GameObject grapEffect = script.MakeEffectGlobalPos(grapPath, meleeEffectPosFar.position);
                break;

            case 201:
                string ultimatePathFirst = (currentDirection == UnitDirection.RIGHT) ? "Effect/Creature/BossBird/Particle/UltShcok_Right" : "Effect/Creature/BossBird/Particle/UltShock_Left";
                GameObject StunEffectFirst = script.MakeEffectGlobalPos(ultimatePathFirst, ultHandFirst.position);
                break;
            case 202:
                string ultimatePathSecond = (currentDirection == UnitDirection.RIGHT) ? "Effect/Creature/BossBird/Particle/UltShcok_Right" : "Effect/Creature/BossBird/Particle/UltShock_Left";
                GameObject StunEffectSecond = script.MakeEffectGlobalPos(ultimatePathSecond, ultHandSecond.position);
                break;
        }
    }

	public override void SoundMake (string src)
	{
		script.MakeSound (src);
	}
}
