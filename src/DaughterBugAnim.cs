/*
 * Animates a burrowing bug that walks, digs into the ground, resurfaces and attacks, moving its
 * center transform by hand while each Spine animation plays. SetAnimation records the current
 * state, sets the start position and sounds, and resets an elapsed timer. Update then slides or
 * arcs the body according to that state. Spine completion callbacks chain Attack and DigOut back
 * to Move and DigIn to DigOut, reporting each step to the owner, while the end callback hides the
 * dig effects. Clicks forward to the owner with a gun-shot effect.
 */
using System;
using UnityEngine;
using Spine;

public class DaughterBugAnim : StandingItemAnim, IAnimatorEventCalled, IOverlapOnclick
{
    public const string sound_src = "RandomEvent/HordeOfBugs/Bug1_";
    public static string[] soundString =
    {
        "Move",
        "DigIn",
        "DigOut",
        "Dead",
        "Attack"
    };
    public static string[] animString =
    {
        "Move",
        "DigIn",
        "DigOut",
        "Dead",
        "Attack"
    };
    public DaughterBug script;
    public AudioSource src;
    public GameObject center;
    public SkeletonUIEvent anim_skeleton;
    public GameObject creator1;
    public GameObject creator2;
    public GameObject clickObject;

    private DaughterBug.AnimationState _curState;
    /// <summary>
    /// The looping walk sound, kept so it starts once and can be stopped when another state begins.
    /// </summary>
    private SoundEffectPlayer _moveSound;
    /// <summary>
    /// Local position of center at Awake; every movement offset is applied relative to it.
    /// </summary>
    private Vector3 _defaultPosition;
    /// <summary>
    /// Seconds since the last SetAnimation; it drives the spawn arc in Update.
    /// </summary>
    private float _elapsedTime;

    /// <summary>
    /// Runs before SetScript or any animation, so the captured position is the untouched layout
    /// position.
    /// </summary>
    private void Awake() {
        _defaultPosition = center.transform.localPosition;
    }

    public void EnableClick() {
        clickObject.SetActive(true);
    }

    public void SetScript(DaughterBug script)
    {
        this.script = script;
        AttachHandler();
    }

    #region Handle Function

    public void AttachHandler()
    {
        anim_skeleton.graphic.AnimationState.End += EndEvent;
        anim_skeleton.graphic.AnimationState.Complete += CompleteEvent;
        anim_skeleton.graphic.AnimationState.Event += EventHandler;
    }

    public void EventHandler(TrackEntry entry, Spine.Event eventData)
    {
        string eventName = eventData.Data.Name;
        Vector3 pos = center.transform.position;
        Vector3 effectPosition;
        
        // The effect sits 1.2 units ahead in the facing direction and 1.4 units up from the
        // center; the sign flips when facing left.
        float xConstant = 1.2f;
        if (script.Movable.GetDirection() == UnitDirection.LEFT) xConstant *= -1.0f;
        float offsetY = 1.4f;

        effectPosition = new Vector3(pos.x + xConstant, pos.y + offsetY, pos.z);

        if (eventName == "Attack")
        {
            string dirString = string.Empty;
            if (script.Movable.GetDirection() == UnitDirection.RIGHT)
            {
                dirString = "right";
            }
            else
            {
                dirString = "left";
            }

            GameObject obj = Prefab.LoadPrefab("Effect/RandomEvent/HordeOfBugs/bloodEffect_"+dirString);
            obj.transform.position = effectPosition;
            obj.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            obj.transform.localRotation = Quaternion.identity;
        }
    }

    public void EndEvent(TrackEntry entry)
    {
        string entryName = entry.Animation.Name;
        // DigIn completion switches to DIG_OUT before DigIn's end is reported, so in that case
        // _curState is already DIG_OUT and the dig effects stay visible for the dig-out. They are
        // hidden when DigOut ends, or when DigIn ends for any other reason.
        if (entryName == "DigOut" || (entryName == "DigIn" && _curState != DaughterBug.AnimationState.DIG_OUT))
        {
            creator1.SetActive(false);
            creator2.SetActive(false);
        }
    }

    public void CompleteEvent(TrackEntry entry)
    {
        string entryName = entry.Animation.Name;

        switch (entryName)
        {
            case "Attack":
                SetAnimation(DaughterBug.AnimationState.MOVE);
                script.OnEndAttack();
                break;
            // DigIn chains straight into DigOut; the owner is told after the new state is already
            // set.
            case "DigIn":
                SetAnimation(DaughterBug.AnimationState.DIG_OUT);
                script.OnEndDigIn();
                break;
            case "DigOut":
                SetAnimation(DaughterBug.AnimationState.MOVE);
                script.OnEndDigOut();
                break;
        }
    }
    #endregion

    public void SetAnimation(DaughterBug.AnimationState animState)
    {
        int index = (int)animState;

        bool loop = false;
        // 이동이라면 : sound loop
        if (animState == DaughterBug.AnimationState.MOVE)
        {
            loop = true;
            // A move sound that is still stored is reused, so re-entering MOVE does not stack a
            // second loop.
            if (_moveSound == null) _moveSound = SoundEffectPlayer.Play(sound_src + "Move", center.transform);
        }
        else
        {
            if (_moveSound != null && _moveSound.src.isPlaying)
            {
                _moveSound.Stop();
                _moveSound = null;
            }
        }

        _curState = animState;

        if (_curState == DaughterBug.AnimationState.DIG_IN) {
            creator1.SetActive(true);
            creator2.SetActive(true);
            center.transform.localPosition = _defaultPosition;
            SoundMake(sound_src + "DigIn");
        }
        if (_curState == DaughterBug.AnimationState.DIG_OUT) {
            creator1.SetActive(true);
            creator2.SetActive(true);
            // Starts below and behind the default position. Update's climb of (4, 5) per second
            // covers (3.332, 4.165) in 0.833 seconds, putting the bug back at its default spot.
            center.transform.localPosition = _defaultPosition - new Vector3(3.332f, 4.165f, 0f);
            SoundMake(sound_src + "DigOut");
        }
        else if (_curState == DaughterBug.AnimationState.DEAD) {
            clickObject.SetActive(false);
            SoundMake(sound_src + "Dead");
        }
        else if (_curState == DaughterBug.AnimationState.MADE_BY_SECOND) {
            center.transform.localPosition = _defaultPosition;
            SoundMake(sound_src + "Birth");
        }
        else if (_curState == DaughterBug.AnimationState.MADE_BY_THIRD) {
            center.transform.localPosition = _defaultPosition;
            SoundMake(sound_src + "Birth");
        }
        else {
            center.transform.localPosition = _defaultPosition;
        }

        _elapsedTime = 0f;
        // Both spawn states reuse animString[2], the DigOut animation, since their enum values
        // have no entry of their own in animString.
        if(_curState == DaughterBug.AnimationState.MADE_BY_THIRD || _curState == DaughterBug.AnimationState.MADE_BY_SECOND)
            anim_skeleton.UpdateAnimation(animString[2], loop);
        else
            anim_skeleton.UpdateAnimation(animString[index], loop);
    }

    protected override void Update() {
        base.Update();

        _elapsedTime += Time.deltaTime;

        // DigIn 면 아래로 땅파고 들어갈 것임.
        if (_curState == DaughterBug.AnimationState.DIG_IN)
        {
            // Digging in moves 4 units right and 5 down per second, scaled by frame time.
            center.transform.localPosition += new Vector3(Time.deltaTime * 4, -Time.deltaTime * 5, 0);
        }
        else if (_curState == DaughterBug.AnimationState.DIG_OUT)
        {
            center.transform.localPosition += new Vector3(Time.deltaTime * 4, Time.deltaTime * 5, 0);
        }
        else if (_curState == DaughterBug.AnimationState.MADE_BY_SECOND)
        {
            float offsetZ = 0f;
            if (_elapsedTime < 0.42f) {
                offsetZ = 0.01f;
            }
            // A parabola in elapsed time: y is about 0.5 at t 0, peaks near 1.31 at about t 0.37,
            // and returns to 0 at t 0.833. The extra 0.01 z applies for the first 0.42 seconds,
            // roughly the rising half.
            center.transform.localPosition = _defaultPosition + new Vector3(0,-(_elapsedTime + 0.1f) * (_elapsedTime - 0.833f) * 6, offsetZ);
        }
        else if (_curState == DaughterBug.AnimationState.MADE_BY_THIRD)
        {
            float offsetZ = 0f;
            if (_elapsedTime < 0.42f) {
                offsetZ = 0.01f;
            }
            center.transform.localPosition = _defaultPosition + new Vector3(0,-(_elapsedTime + 0.1f) * (_elapsedTime - 0.833f) * 6, offsetZ);
        }
    }

    /// <summary>
    /// Sounds play only while the owner is within camera range, and the shared source is stopped
    /// before each one-shot.
    /// </summary>
    public void SoundMake(string src)
    {
        if (!script.CanRangeInCamera())
        {
            return;
        }
        this.src.Stop();
        AudioClip clip = Resources.Load<AudioClip>("Sounds/" + src);
        this.src.PlayOneShot(clip);
    }

    public void Dead()
    {
        animator.SetBool("Dead", true);
    }

    public void AnimReset()
    {
        animator.SetBool("Dead", false);
    }

    /// <summary>
    /// Only the canvas is toggled; center and the click object keep their own active state.
    /// </summary>
    public void SetActive(bool state)
    {
        unit.canvas.gameObject.SetActive(state);
    }
    
    #region Interface
    public void OnClick()
    {
        if (Time.timeScale == 0f)
            return;
        Debug.Log("Mouse click");
        script.OnClick();
        OverlappedUIElement.MakeGunShot();
    }

    public void OnEnter()
    {
        Debug.Log("Mouse enter");
        CursorManager.instance.CursorSet(MouseCursorType.SCOPE);
    }

    public void OnExit()
    {
        Debug.Log("Mouse exit");
        CursorManager.instance.CursorSet(MouseCursorType.NORMAL);
    }

    #region Interface

    public void AgentReset()
    {
    }

    public void AnimatorEventInit()
    {
    }

    public void AttackCalled(int i)
    {
    }

    public void AttackDamageTimeCalled()
    {
    }

    public void CreatureAnimCall(int i, CreatureBase script)
    {
    }

    public void OnCalled()
    {
    }

    public void OnCalled(int i)
    {
    }

    public void SimpleReset()
    {
    }

    #endregion
    #endregion
}
