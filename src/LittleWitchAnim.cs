/*
 * Drives the Little Witch animator from a three-value state and relays its animation event to
 * LittleWitch. Setting State fires the matching trigger at once, and SetScript builds the
 * SpineOptimizerModule that Update advances every frame.
 */
using Spine.Unity;
using UnityEngine;

public class LittleWitchAnim : CreatureAnimEventCalled
{
    public enum AnimationState
    {
        IDLE,
        WORK,
        SKILL,
    }

    private const string _idle = "Reset";
    private const string _work = "Work";
    private const string _skill = "Skill";

    public BufRenderer bufRenderer;
    public LittleWitch script;

    private AnimationState _state;

    private SpineOptimizerModule _module;

    /// <summary>
    /// Every assignment fires a trigger, even when the value is unchanged.
    /// </summary>
    public AnimationState State
    {
        get
        {
            return this._state;
        }
        set
        {
            this._state = value;
            OnSetAnimState();
        }
    }

    private void Start()
    {
    }

    void Update()
    {
        // Null until SetScript runs, so frames before that skip the module.
        if (this._module != null)
        {
            this._module.Update();
        }
    }

    public void SetScript(LittleWitch script)
    {
        this.script = script;
        this._module = new SpineOptimizerModule(
            animator.GetComponent<SkeletonRenderer>(),
            script.model,
            1f);
    }

    private void OnSetAnimState()
    {
        // IDLE fires the Reset trigger. Each trigger is set only when the controller defines it,
        // so a controller lacking one leaves the state change without animation.
        switch (State)
        {
            case AnimationState.IDLE:
                if (AnimatorUtil.HasParameter(animator, _idle))
                {
                    animator.SetTrigger(_idle);
                }
                break;
            case AnimationState.WORK:
                if (AnimatorUtil.HasParameter(animator, _work))
                {
                    animator.SetTrigger(_work);
                }
                break;
            case AnimationState.SKILL:
                if (AnimatorUtil.HasParameter(animator, _skill))
                {
                    animator.SetTrigger(_skill);
                }
                break;
        }
    }

    /// <summary>
    /// The animation event produces the heart effect through the script.
    /// </summary>
    public override void OnCalled()
    {
        script.MakeHeartEffect();
    }
}
