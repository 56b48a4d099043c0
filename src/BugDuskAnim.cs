/*
 * Plays the Spine animations, sounds and effects for a BugDusk, driven by BugDusk.AnimationState.
 * SetScript has to run before the skeleton raises any callbacks, because it stores the owning
 * BugDusk and hooks StartEvent, EventHandler and CompleteEvent onto the skeleton's animation
 * state. SetAnimation turns a state into a clip name and a sound. CompleteEvent sends finished
 * DigOut, Eat and Spawn clips back to MOVE and reports each end to the script. Spine events fired
 * mid-clip spawn prefabs and call the script for damage and daughters, and FixedUpdate moves
 * center along an arc while the state is MADE_BY_THIRD.
 */
using UnityEngine;
using Spine;

public class BugDuskAnim : CreatureAnimScript
{
    public const string effect_src = "Effect/Creature/BugDusk/";
    public const string sound_src = "creature/BugDusk/BugDusk_";

    /// <summary>
    /// All three arrays are indexed by a state's integer value, so each enum value must match its
    /// slot here. MADE_BY_THIRD reads slot 1 directly instead.
    /// </summary>
    public static string[] soundString = { "Move", "DigOut", "DigIn", "Spawn", "Eat", "Dead" };
    public static string[] animString = { "Move", "DigOut", "DigIn", "Spawn", "Eat", "Dead" };
    public static float[] volume = { 0.8f, 0.4f, 0.4f, 1f, 0.56f, 1f };

    public AudioSource src;
    public GameObject center;
    public SkeletonUIEvent anim_skeleton;

    private Vector3 _defaultPosition;

    private BugDusk.AnimationState _currentState = BugDusk.AnimationState.APPEAR;

    /// <summary>
    /// Passed to CreateDaughter and reset to 0 whenever a Spawn clip starts, so the Create events
    /// in one clip are numbered 0, 1, 2 and so on.
    /// </summary>
    private int _spawnCounter;
    private float _elapsedTime;

    private BugDusk script;
    /// <summary>
    /// Looping sound started by APPEAR. It is kept so later states can stop it and so a second
    /// APPEAR does not start another copy.
    /// </summary>
    private SoundEffectPlayer defaultSound;

    protected override void Awake()
    {
        base.Awake();
        _defaultPosition = center.transform.localPosition;
    }

    /// <summary>
    /// Calling this twice subscribes every handler twice, so each Spine callback would then run
    /// them twice.
    /// </summary>
    public void SetScript(BugDusk script)
    {
        this.script = script;
        AttachHandler();
    }

    public void AttachHandler()
    {
        this.anim_skeleton.graphic.AnimationState.Complete += CompleteEvent;
        this.anim_skeleton.graphic.AnimationState.Event += EventHandler;
        this.anim_skeleton.graphic.AnimationState.Start += StartEvent;
    }

    public void StartEvent(Spine.TrackEntry entry)
    {
        if (entry.Animation.Name == "Spawn")
        {
            _spawnCounter = 0;
            Debug.Log("init spawncounter");
        }
    }

    /// <summary>
    /// Every event first works out the same world-space effect point: center's position plus (2.6,
    /// 2.5) times the current scale, with x negated when facing left. For example, scale 1.5 facing
    /// left gives an offset of (-3.9, 3.75, 0).
    /// </summary>
    public void EventHandler(Spine.TrackEntry entry, Spine.Event eventData)
    {
        string name = eventData.Data.Name;
        GameObject effect = null;
        float currentScale = script.movable.currentScale;
        Vector3 centerPos = center.transform.position;
        Vector3 pos;
        Vector3 pos_offset = new Vector3(2.6f, 2.5f, 0f) * currentScale;
        Vector3 spawn_offset = new Vector3(-0.2f, 9.6f, 0f) * currentScale;
        if (script.movable.GetDirection() == UnitDirection.LEFT)
        {
            pos_offset.x *= -1;
        }

        pos = centerPos + pos_offset;
        Debug.Log(name);
        // Event names are matched exactly and are case-sensitive, so "Digin" and "Digout" here are
        // event names, not the clip names "DigIn" and "DigOut". Unmatched events do nothing.
        switch (name)
        {
            case "Create":
                {
                    // This effect is parented to center at a local offset that is never mirrored,
                    // so it follows center whichever way the creature faces.
                    effect = Prefab.LoadPrefab("Effect/Creature/BugDusk/SpawnEffect");
                    effect.transform.SetParent(center.transform);
                    effect.transform.localPosition = spawn_offset;
                    effect.transform.localScale = Vector3.one;
                    effect.transform.localRotation = Quaternion.identity;
                    script.CreateDaughter(_spawnCounter++);
                    break;
                }
            case "Damage":
                {
                    string suffix = string.Empty;
                    script.GiveAttackDamage();
                    if (script.movable.GetDirection() == UnitDirection.RIGHT)
                    {
                        suffix = "right";
                    }
                    else
                    {
                        suffix = "left";
                    }
                    GameObject posEffect = Prefab.LoadPrefab(effect_src + "bloodEffect_" + suffix);
                    posEffect.transform.position = pos;
                    posEffect.transform.localScale = Vector3.one;
                    posEffect.transform.localRotation = Quaternion.identity;
                    break;
                }

            case "Digin":
                {
                    effect = Prefab.LoadPrefab(effect_src + "GroundExplode_Middle");
                    effect.transform.position = pos;
                    effect.transform.localScale = Vector3.one;
                    effect.transform.localRotation = Quaternion.identity;
                    break;
                }

            case "Digout":
                {
                    effect = Prefab.LoadPrefab(effect_src + "GroundExplode_Middle");
                    effect.transform.position = pos;
                    effect.transform.localScale = Vector3.one;
                    effect.transform.localRotation = Quaternion.identity;
                    break;
                }
        }
    }

    /// <summary>
    /// Only DigIn ends without starting a new clip; it just reports the disappearance.
    /// </summary>
    public void CompleteEvent(Spine.TrackEntry entry)
    {
        string animName = entry.Animation.Name;
        switch (animName)
        {
            case "DigOut":
                {
                    SetAnimation(BugDusk.AnimationState.MOVE);
                    script.OnEndDigOut();
                    // Set again after the script callback, so center finishes at rest whatever
                    // OnEndDigOut did.
                    center.transform.localPosition = _defaultPosition;
                    break;
                }

            case "Eat":
                {
                    SetAnimation(BugDusk.AnimationState.MOVE);
                    script.OnEndAttack();
                    break;
                }

            case "Spawn":
                {
                    SetAnimation(BugDusk.AnimationState.MOVE);
                    script.OnEndSpawn();
                    break;
                }

            case "DigIn":
                {
                    script.OnDisappear();
                    break;
                }
        }
    }

    /// <summary>
    /// Nothing plays while the script reports the creature out of camera range. Stopping src first
    /// cuts off whatever this source was playing.
    /// </summary>
    public void MakeSound(string src, float volume = 1f)
    {
        if (!script.CanRangeInCamera()) return;
        this.src.Stop();
        AudioClip clip = Resources.Load<AudioClip>("Sounds/" + src);
        this.src.PlayOneShot(clip, volume);
    }
    /// <summary>
    /// Resetting _elapsedTime and center here restarts the MADE_BY_THIRD arc at t = 0 and clears
    /// any offset it left. Only APPEAR loops its clip.
    /// </summary>
    public void SetAnimation(BugDusk.AnimationState animState)
    {
        int dataIndex = (int)animState;
        bool isLoop = false;
        _currentState = animState;
        _elapsedTime = 0f;
        center.transform.localPosition = _defaultPosition;
        switch (animState)
        {
            case BugDusk.AnimationState.APPEAR:
                {
                    if (defaultSound == null)
                        defaultSound = SoundEffectPlayer.Play(sound_src + soundString[dataIndex], center.transform, volume[dataIndex]);
                    isLoop = true;
                    break;
                }
            case BugDusk.AnimationState.ATTACK:
                {
                    MakeSound(sound_src + soundString[dataIndex], volume[dataIndex]);
                    break;
                }
            case BugDusk.AnimationState.DEAD:
                {
                    // DEAD stops the looping sound even if it is not playing and plays no sound of
                    // its own.
                    if (defaultSound != null)
                    {
                        defaultSound.Stop();
                        defaultSound = null;
                    }
                    break;
                }
            case BugDusk.AnimationState.MADE_BY_THIRD:
                {
                    if (defaultSound != null && defaultSound.src.isPlaying)
                    {
                        defaultSound.Stop();
                        defaultSound = null;
                    }
                    MakeSound(sound_src + soundString[1], 1f);
                    break;
                }
            default:
                {
                    // Every other state stops the loop only while it is still playing, then plays
                    // its own one-shot.
                    if (defaultSound != null && defaultSound.src.isPlaying)
                    {
                        defaultSound.Stop();
                        defaultSound = null;
                    }
                    MakeSound(sound_src + soundString[dataIndex], volume[dataIndex]);
                    break;
                }
        }

        if (animState == BugDusk.AnimationState.MADE_BY_THIRD)
        {
            SetAnimation(animString[1], isLoop);
        }
        else
        {
            SetAnimation(animString[dataIndex], isLoop);
        }
    }

    public void SetAnimation(string state)
    {
        this.anim_skeleton.UpdateAnimation(state, false);
    }

    public void SetAnimation(string state, bool loop)
    {
        this.anim_skeleton.UpdateAnimation(state, loop);
    }

    public bool IsSpawning()
    {
        return _currentState == BugDusk.AnimationState.SPAWN;
    }

    public override bool HasDeadMotion()
    {
        return true;
    }

    public override void PlayDeadMotion()
    {
        base.PlayDeadMotion();
        SetAnimation(BugDusk.AnimationState.DEAD);
    }

    protected override void FixedUpdate()
    {
        _elapsedTime += Time.deltaTime;
        if(_currentState == BugDusk.AnimationState.MADE_BY_THIRD)
        {
            float offset;
            if (_elapsedTime < 0.32f)
            {
                offset = 0.01f;
            }
            else
            {
                offset = 0f;
            }
            // Height follows -10(t + 0.4)(t - 0.633): 2.532 at t = 0, about 2.67 at t ≈ 0.117, 0
            // at t = 0.633, and below rest after that. z is pushed 0.01 for the first 0.32 s.
            center.transform.localPosition = _defaultPosition + new Vector3(0f, -(_elapsedTime + 0.4f) * (_elapsedTime - 0.633f) * 10f, offset);
        }
    }

    public BugDusk.AnimationState CurrentState()
    {
        return _currentState;
    }
}
