/*
 * Plays a Spine-animated bug and reports animation milestones back to its BugDawn script.
 * SetScript hooks the skeleton's End, Complete and Event callbacks, and SetAnimation switches
 * state, toggles the craters, places the center transform and plays sounds. FixedUpdate then moves
 * center along a per-state path. When Attack, DigIn or DigOut complete, the matching BugDawn
 * callback is called, with Attack and DigOut first switching back to the looping move animation.
 */
using UnityEngine;
using Spine;

public class BugDawnAnim : CreatureAnimScript
{
    public const string sound_src = "RandomEvent/HordeOfBugs/Bug1_";
    public static string[] soundString = { "Move", "DigIn", "DigOut", "Dead", "Attack" };
    public static string[] animString = { "Move", "DigIn", "DigOut", "Dead", "Attack"};
    

    BugDawn script;
    BugDawn.AnimationState _curState;
    Vector3 _defaultPosition;
    public GameObject crater1;
    public GameObject crater2;
    public GameObject center;
    public SkeletonUIEvent anim_skeleton;
    public AudioSource src = null;
    SoundEffectPlayer _moveSound = null;
    float _elapsedTime = 0f;

    

    public void SetScript(BugDawn script)
    {
        this.script = script;
        AttachHandler();
    }

    /// <summary>
    /// Stores center's starting local position as the baseline that every state offset is measured
    /// from.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        _defaultPosition = center.transform.localPosition;
    }

    /// <summary>
    /// Handlers are added with +=, so SetScript should run once per instance or each event is
    /// handled twice.
    /// </summary>
    public void AttachHandler()
    {
        anim_skeleton.graphic.AnimationState.End += EndEvent;
        anim_skeleton.graphic.AnimationState.Complete += CompleteEvent;
        anim_skeleton.graphic.AnimationState.Event += EventHandler;
    }

    public void EventHandler(TrackEntry entry, Spine.Event eventData)
    {
        string eventString = eventData.Data.Name;

        Vector3 currentPos = center.transform.position; // 중심축 보정해서 불러옴.
        Vector3 bloodEffect;

        float xAxisSize = 1f;
        float yAxisSize = 1f;

        if (this.script.movable.GetDirection() == UnitDirection.LEFT)
        {
            xAxisSize *= -1f;
        }

        // The blood effect sits one unit above center and one unit ahead in the facing direction,
        // with x negated when facing left.
        bloodEffect = new Vector3(currentPos.x + xAxisSize, currentPos.y + yAxisSize, currentPos.z);

        if (eventString == "Attack")
        {
            string directionString = string.Empty;
            if (this.script.movable.GetDirection() == UnitDirection.RIGHT)
            {
                directionString = "right";
            }
            else
            {
                directionString = "left";
            }

            GameObject prefab = Prefab.LoadPrefab("Effect/RandomEvent/HordeOfBugs/bloodEffect_" + directionString);
            prefab.transform.position = bloodEffect;
            prefab.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            prefab.transform.localRotation = Quaternion.identity;
            this.SoundMake("RandomEvent/HordeOfBugs/Bug1_Attack");
        }
    }

    public void EndEvent(TrackEntry entry)
    {
        string animName = entry.Animation.Name;
        if(animName == "DigIn")
        {
            crater1.SetActive(false);
            crater2.SetActive(false);
        }
    }

    public void CompleteEvent(TrackEntry entry)
    {
        string animName = entry.Animation.Name;
        if (animName == "Attack")
        {
            SetAnimation(BugDawn.AnimationState.MOVE);
            this.script.OnEndAttack();
        }
        else if(animName == "DigIn")
        {
            this.script.OnEndDigIn();
        }
        else if(animName == "DigOut")
        {
            SetAnimation(BugDawn.AnimationState.MOVE);
            this.script.OnEndDigOut();
        }
    }

    public void SetAnimation(BugDawn.AnimationState animState)
    {
        // The enum value indexes animString, so for every state but MADE_BY_SECOND the enum order
        // must match the array.
        int i = (int)(animState);
        bool loop = false;
        
        if(animState == BugDawn.AnimationState.MOVE)
        {
            crater1.SetActive(false);
            crater2.SetActive(false);
            loop = true;
            if (_moveSound == null)
            {
                _moveSound = SoundEffectPlayer.Play("RandomEvent/HordeOfBugs/Bug1_Move", center.transform);
            }

        }
        else
        {
            // The move loop is stopped and dropped only while still playing; only MOVE loops its
            // animation.
            if(_moveSound != null && _moveSound.src.isPlaying)
            {
                _moveSound.Stop();
                _moveSound = null;
            }
                
        }
        _curState = animState;
        if (_curState == BugDawn.AnimationState.DIG_IN)
        {
            crater1.SetActive(true);
            crater2.SetActive(true);
            center.transform.localPosition = _defaultPosition;


            SoundMake("RandomEvent/HordeOfBugs/Bug1_DigIn", 0.6f);
        }
        if (_curState == BugDawn.AnimationState.DIG_OUT)
        {
            crater1.SetActive(true);
            crater2.SetActive(true);
            // The bug starts offset by (3.332, 4.165). FixedUpdate climbs at (4, 5) per second, so
            // after about 0.833 s (3.332/4 = 4.165/5 = 0.833) it is back at the default position.
            center.transform.localPosition = _defaultPosition - new Vector3(3.332f, 4.165f, 0);

            SoundMake("RandomEvent/HordeOfBugs/Bug1_DigOut", 0.6f);
        }
        else if(_curState == BugDawn.AnimationState.DEAD)
        {
            SoundMake("RandomEvent/HordeOfBugs/Bug1_Dead");
        }
        else if (_curState == BugDawn.AnimationState.MADE_BY_SECOND)
        {
            center.transform.localPosition = _defaultPosition;

            SoundMake("RandomEvent/HordeOfBugs/Bug1_Birth");
        }
        else
        {
            center.transform.localPosition = _defaultPosition;
        }
        _elapsedTime = 0f;
        // MADE_BY_SECOND has no entry of its own and reuses the DigOut animation.
        if(_curState == BugDawn.AnimationState.MADE_BY_SECOND)
		{
            anim_skeleton.UpdateAnimation(animString[2], loop);
        }
        else
        {
            anim_skeleton.UpdateAnimation(animString[i], loop);
        }
    }

    public override bool HasDeadMotion()
    {
        return true;
    }

    public override void PlayDeadMotion()
    {
        base.PlayDeadMotion();
        SetAnimation(BugDawn.AnimationState.DEAD);
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        _elapsedTime += Time.deltaTime;
        if (_curState == BugDawn.AnimationState.DIG_IN)
        {
            // DIG_IN starts at the default position and sinks 4 units right and 5 down per second.
            center.transform.localPosition += new Vector3(Time.deltaTime * 4f, -Time.deltaTime * 5f, 0);
        }
        else if(_curState == BugDawn.AnimationState.DIG_OUT)
        {
            center.transform.localPosition += new Vector3(Time.deltaTime * 4f, +Time.deltaTime * 5f, 0);
        }
        else if(_curState == BugDawn.AnimationState.MADE_BY_SECOND)
        {
            float z = 0;
            if(_elapsedTime < 0.42f)
            {
                z = 0.01f;
            }
            // A parabola with roots at t = -0.1 and t = 0.833: it starts 0.5 above default, peaks
            // near t = 0.37 and lands at 0.833 s. z is nudged by 0.01 for the first 0.42 s.
            center.transform.localPosition = _defaultPosition + new Vector3(0, -(_elapsedTime+0.1f) * (_elapsedTime - 0.833f) * 6f, z);
        }
    }

    /// <summary>
    /// Silent while the bug is out of camera range; the source is stopped first, so a new clip cuts
    /// off the previous one.
    /// </summary>
    public void SoundMake(string src, float volume = 1f)
    {
        if (!this.script.CanRangeInCamera())
        {
            return;
        }
        this.src.Stop();
        AudioClip clip = Resources.Load<AudioClip>("Sounds/" + src);
        this.src.PlayOneShot(clip, volume);
    }

    public bool IsAttacking()
    {
        return (_curState == BugDawn.AnimationState.ATTACK);
    }

    public BugDawn.AnimationState CurrentState()
    {
        return _curState;
    }
}
