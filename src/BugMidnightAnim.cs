/*
 * Runs a Spine-animated BugMidnight through its underground, dig-out, spawn and dig-in clips.
 * During a dig-out it also drags caught workers along a curve until a gut effect hides them.
 * SetScript stores the owner, hooks the Spine handlers and starts a looping default sound. The
 * start, event and complete callbacks switch craters, effects and timers on and off and call back
 * into the owner. FixedUpdate advances eatTimer, moves each AgentControl's worker and places
 * center according to the current state. StartDeadWorkerControl supplies the workers, and
 * OnAppearEnd stops the timers and clears the list.
 */
using UnityEngine;
using Spine;
using System.Collections.Generic;

public class BugMidnightAnim : CreatureAnimScript
{
    private const string soundPrefix = "RandomEvent/HordeOfBugs/Bug3_";
    private const string effectSrc = "Effect/Creature/BugMidnight/";
    private const string effect_dust = "BugMidnightDustEffect";

    /// <summary>
    /// Length given to eatTimer at the dig-out "Eat" event, so it is the time span of every worker
    /// pull.
    /// </summary>
    private const float eatTime = 0.73333335f;
    private const float y_up = 0f;

    /// <summary>
    /// Indexed by a state's integer value, so each BugMidnight.AnimationState value must match its
    /// slot here.
    /// </summary>
    private static string[] animString = { "Default", "Digout", "DigIn", "Spawn","Dead", "Default_Under" };

    public GameObject center;
    public SkeletonUIEvent anim_skeleton;
    public AnimationCurve yValueCurve;

    public GameObject appearEffect;

    public AudioSource src;

    public List<GameObject> createEffect;
    public GameObject disappearEffect;
    public GameObject[] crators;

    private BugMidnight script;
    private SoundEffectPlayer defaultSound;

    private bool appearPosSet;
    private Timer eatTimer = new Timer();

    /// <summary>
    /// Rest anchored position of center. DEFAULT_UNDER places center one unit lower, at (-0.72,
    /// -1.8).
    /// </summary>
    private Vector2 defaultPos = new Vector2(-0.72f, -0.8f);

    private bool enableControl;

    private List<AgentControl> currentControls = new List<AgentControl>();
    private Timer appearTimer = new Timer();

    private bool disappearEffectMake;
    private int currentEffectCount;
    private int spawnCount;
    private BugMidnight.AnimationState currentState = BugMidnight.AnimationState.DEFAULT_UNDER;

    public void SetScript(BugMidnight script)
    {
        this.script = script;
        AttachHandler();
        if(defaultSound == null)
        {
            defaultSound = SoundEffectPlayer.Play(soundPrefix + "Default", gameObject.transform);
        }
    }

    /// <summary>
    /// Tracks one caught worker. FixedExecute is called every fixed step with the elapsed time, the
    /// curve value and the timer length.
    /// </summary>
    public class AgentControl
    {
        public WorkerModel targetWorker;
        public WorkerUnit targetWorkerUnit;

        public float distance_x;
        public float distance_y;

        public Vector2 initalPosition;
        public Vector2 targetPosition;
        private bool exploded;
        private bool spritechanged;

        public void FixedExecute(float elap, float yCurveVal, float max)
        {
            // Mathf.Lerp clamps its parameter to 0..1, so x and the lift stop at their end values
            // once elap passes max. For example, with distance_y 2, rate 0.5 and a curve value of
            // 0.8, the worker sits 0.8 above its start, halfway to the target x.
            float rate = elap / max; //비율로 계산
            float targetX = Mathf.Lerp(initalPosition.x, targetPosition.x, rate);
            Vector3 currentPos = targetWorkerUnit.transform.position;
            float yLerp = Mathf.Lerp(0f, distance_y, rate);
            yLerp = yLerp * yCurveVal;
            
            targetWorkerUnit.transform.position = new Vector3(targetX, initalPosition.y + yLerp, currentPos.z);

            // The two flags make each threshold fire once. At 70% of the pull the worker returns
            // to sprite layer 0, and at 90% it bursts and is hidden.
            if (!exploded && rate >= 0.9f)
            {
                exploded = true;
                MakeExplodeEffect();
            }
            
            if (!spritechanged && rate >= 0.7f)
            {
                ChangeLayer(0);
                spritechanged = true;
            }
        }

        /// <summary>
        /// The worker is hidden whether or not the manager produced an effect. The effect's ground
        /// comes from the worker's view position, and its passage is set only when the worker has
        /// one.
        /// </summary>
        private void MakeExplodeEffect()
        {
            ExplodeGutEffect effect = null;
            if (ExplodeGutManager.instance.MakeEffects(targetWorkerUnit.transform.position, ref effect))
            {
                // The integer Random.Range excludes its upper bound, so 3 to 8 particles.
                effect.particleCount = UnityEngine.Random.Range(3, 9);
                effect.ground = targetWorker.GetMovableNode().GetCurrentViewPosition().y;
                float max = 0;
                float min = 0;
                effect.Shoot(ExplodeGutEffect.Directional.CENTRAL);
                if(targetWorker.GetMovableNode().GetPassage() != null)
                {
                    targetWorker.GetMovableNode().GetPassage().GetVerticalRange(ref max, ref min);
                    effect.SetCurrentPassage(targetWorker.GetMovableNode().GetPassage());
                }
            }
            targetWorkerUnit.gameObject.SetActive(false);
        }

        public void ChangeLayer(int layer = 0)
        {
            WorkerSprite.WorkerSpriteSetter set = targetWorkerUnit.spriteSetter;
            set.SetLayer(SortingLayer.NameToID("Default"), layer);
        }
    }

    /// <summary>
    /// Stores the caller's list itself, not a copy, so the Clear in OnAppearEnd empties that list
    /// too. Layer 4 stays on each worker until FixedExecute drops it at 70%.
    /// </summary>
    public void StartDeadWorkerControl(List<AgentControl> targets)
    {
        enableControl = true;
        foreach (AgentControl control in targets)
        {
            control.distance_y = control.distance_y;
            control.ChangeLayer(4);
        }
        currentControls = targets;
    }

    public void AttachHandler()
    {
        anim_skeleton.graphic.AnimationState.Complete += CompleteEvent;
        anim_skeleton.graphic.AnimationState.Event += HandleEvent;
        anim_skeleton.graphic.AnimationState.Start += StartEvent;
    }

    /// <summary>
    /// Resets the counters for each clip as it starts. Every clip except "Default" plays a one-shot
    /// sound named after the clip.
    /// </summary>
    public void StartEvent(TrackEntry entry)
    {
        string state = entry.Animation.Name;
        switch (state)
        {
            case "Digout":
                {
                    foreach (GameObject obj in crators)
                    {
                        obj.SetActive(true);
                    }
                    appearTimer.StartTimer(entry.Animation.Duration);
                    break;
                }
            case "DigIn":
                {
                    currentEffectCount = 0;
                    disappearEffectMake = false;
                    break;
                }

            case "Spawn":
                {
                    spawnCount = 0;
                    break;
                }
            case "Default_Under":
                {
                    MakeEffect(effect_dust);
                    break;
                }
        }

        if(state != "Default")
            SoundMake(state);
    }

    public void AppearEffect()
    {
        //effect on
        appearEffect.SetActive(true);
    }

    public void OnAppear()
    {
        SetAnimation(BugMidnight.AnimationState.APPEAR);
    }

    /// <summary>
    /// The owner is told first, then DEFAULT loops and the dig-out state is torn down. An exception
    /// is logged, but every step after the one that threw is skipped.
    /// </summary>
    public void OnAppearEnd()
    {
        try
        {
            script.OnAppear();
            SetAnimation(BugMidnight.AnimationState.DEFAULT);
            appearPosSet = false;
            appearTimer.StopTimer();
            eatTimer.StopTimer();
            enableControl = false;
            currentControls.Clear();
        } catch (System.Exception e)
        {
            Debug.LogError(e);
        }

    }

    public void OnDisappear()
    {
        SetAnimation(BugMidnight.AnimationState.DISAPPEAR);
    }

    public void OnSpawn()
    {
        SetAnimation(BugMidnight.AnimationState.SPAWN);
    }

    public void CompleteEvent(TrackEntry entry)
    {
        string animName = entry.Animation.Name;
        switch (animName)
        {
            case "DigIn":
                {
                    foreach(GameObject obj in crators)
                    {
                        obj.SetActive(false);
                    }
                    SetAnimation(BugMidnight.AnimationState.DEFAULT_UNDER);
                    script.OnDisappear();
                    break;
                }

            case "Digout":
                {
                    OnAppearEnd();
                    break;
                }

            case "Spawn":
                {
                    SetAnimation(BugMidnight.AnimationState.DEFAULT);
                    appearPosSet = false;
                    appearTimer.StopTimer();
                    script.OnSpawnEnd();
                    break;
                }
        }
    }

    /// <summary>
    /// Events are matched per clip, so "Create" means a spawn during Spawn and the disappear effect
    /// during DigIn.
    /// </summary>
    public void HandleEvent(TrackEntry entry, Spine.Event e)
    {
        string animName = entry.Animation.Name;
        string eventName = e.Data.Name;
        if(animName == "Digout")
        {
            if (eventName == "Eat")
            {
                // Starting eatTimer here is what makes FixedUpdate run the worker pulls.
                eatTimer.StartTimer(eatTime);
                script.InvokeAppearDamage();
                AppearEffect();
            }
        }
        else if(animName == "Spawn")
        {
            if (eventName == "Create")
            {
                spawnCount++;
                // At most two spawns per Spawn clip, numbered 1 and 2. Later Create events in the
                // same clip are ignored.
                if (spawnCount <= 2)
                {
                    script.Spawn(spawnCount);
                    // Wraps the index so the effects are reused in turn. It is not reset by Spawn,
                    // so with two entries the next clip starts again at 0. The list must not be
                    // empty, because an integer modulo by zero throws.
                    currentEffectCount %= createEffect.Count;
                    createEffect[currentEffectCount++].gameObject.SetActive(true);
                }
            }
        }
        else if(animName == "DigIn")
        {
            // The flag limits the effect and the shout to the first Create of each DigIn clip.
            if(disappearEffectMake == false && eventName == "Create")
            {
                disappearEffectMake = true;
                disappearEffect.gameObject.SetActive(true);
                SoundMake("Shout");
            }
        }
    }

    /// <summary>
    /// Stopping first cuts off this source's current clip. The clip is loaded from "Sounds/" plus
    /// the prefix plus the name.
    /// </summary>
    private void SoundMake(string src)
    {
        this.src.Stop();
        AudioClip clip = Resources.Load<AudioClip>("Sounds/" + soundPrefix + src);
        this.src.PlayOneShot(clip);
    }

    /// <summary>
    /// APPEAR turns on appearPosSet, which stays on until the spawn or appear end clears it. Only
    /// DEFAULT and DEFAULT_UNDER loop.
    /// </summary>
    public void SetAnimation(BugMidnight.AnimationState animState)
    {
        int dataIndex = (int)animState;
        bool isLoop = false;
        currentState = animState;
        if (animState == BugMidnight.AnimationState.APPEAR)
        {
            appearPosSet = true;
        }
        if(animState == BugMidnight.AnimationState.DEFAULT || animState == (BugMidnight.AnimationState.DEFAULT_UNDER))
        {
            isLoop = true;
        }
        SetAnimation(animString[dataIndex], isLoop);
    }

    public void SetAnimation(string state)
    {
        this.anim_skeleton.UpdateAnimation(state, false);
    }

    public void SetAnimation(string state, bool loop)
    {
        this.anim_skeleton.UpdateAnimation(state, loop);
    }

    public override bool HasDeadMotion()
    {
        return true;
    }

    public override void PlayDeadMotion()
    {
        base.PlayDeadMotion();
        if(defaultSound != null)
        {
            defaultSound.Stop();
            defaultSound = null;
        }
        SetAnimation(BugMidnight.AnimationState.DEAD);
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        eatTimer.RunTimer();
        if (enableControl)
        {
            foreach(AgentControl control in currentControls)
            {
                control.FixedExecute(eatTimer.elapsed, yValueCurve.Evaluate(eatTimer.Rate), eatTimer.maxTime);
            }
        }
        if (appearPosSet)
        {
            // With y_up at 0 both ends of the Lerp are 0, so during an appear the anchor stays at
            // defaultPos.
            float y = Mathf.Lerp(y_up, 0, appearTimer.Rate);
            Vector2 adjust = defaultPos;
            adjust.y += y;
            center.GetComponent<RectTransform>().anchoredPosition = adjust;
        }
        else
        {
            if(currentState == BugMidnight.AnimationState.DEFAULT_UNDER)
            {
                Vector2 adjust = defaultPos;
                adjust.y += -1;
                center.GetComponent<RectTransform>().anchoredPosition = adjust;
            }
            else
            {
                center.GetComponent<RectTransform>().anchoredPosition = defaultPos;
            }
        }
    }

    /// <summary>
    /// Parented to this creature at its local origin, so the effect moves with it.
    /// </summary>
    private GameObject MakeEffect(string src)
    {
        GameObject effect = Prefab.LoadPrefab(effectSrc + src);
        effect.transform.SetParent(gameObject.transform);
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localScale = Vector3.one;
        effect.transform.localRotation = Quaternion.identity;
        return effect;
    }
}
