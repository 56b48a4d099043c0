/*
 * Plays the Long Bird's casting animation stretched to a logic timer and routes its events back to
 * LongBird. Start records the animator's speed; OnCasting changes it, and OnCastingEnd and Init
 * put the recorded value back. Event 1 spawns the light effect with a Stun sound, and attack event
 * 0 ends casting.
 */
using Spine.Unity;
using UnityEngine;


public class LongBirdAnim : CreatureAnimEventCalled
{
    private LongBird script;
    public AnimationClip castingAnimation;
    public Transform effectPos;
    /// <summary>
    /// Holds the speed read in Start; stays 1 if Init runs before Start.
    /// </summary>
    private float animSpeedSave = 1.0f;

    private SpineOptimizerModule _module;

    public void SetScript(LongBird script)
    {
        this.script = script;
        this._module = new SpineOptimizerModule(
            animator.GetComponent<SkeletonRenderer>(),
            script.model,
            1f);
    }

    void Update()
    {
        if (this._module != null)
        {
            this._module.Update();
        }
    }

    public void Init()
    {
        animator.speed = this.animSpeedSave;
    }

    public void Start()
    {
        this.animSpeedSave = animator.speed;
    }

    /// <summary>
    /// Speed is clip length over timer, so the clip ends when the timer does: a 2-second clip with
    /// a 4-second timer plays at 0.5. timerTime must be positive.
    /// </summary>
    public void OnCasting(float timerTime)
    {
        float animationTime = castingAnimation.length;
        float value = animationTime / timerTime;
        animator.speed = value;
        animator.SetTrigger("Casting");
    }

    /// <summary>
    /// Restores the speed recorded in Start, undoing the stretch from OnCasting, before the script
    /// is told.
    /// </summary>
    public void OnCastingEnd()
    {
        animator.speed = animSpeedSave;
        script.OnCastingAnimEnd();
    }

    public void OnDeadSceneEnd()
    {

    }

    public void OnDeadScene()
    {
        animator.SetTrigger("DeadScene");
    }

    public override void OnCalled()
    {
        OnDeadSceneEnd();
    }

    public void OnCastingEffect()
    {
        // The effect is placed at effectPos in world space.
        script.MakeEffectGlobalPos("Effect/Creature/LongBird/LongBirdLights", effectPos.transform.position);

        SoundMake("Stun");
    }

    public override void OnCalled(int i)
    {
        switch (i)
        {
            case 1:
                OnCastingEffect();
                break;
            default:
                break;
        }
    }

    public override void SoundMake(string src)
    {
        this.script.MakeSound(src);
    }

    public override void AttackCalled(int i)
    {
        switch (i)
        {
            case 0:
                OnCastingEnd();
                break;
            default:
                break;
        }
    }
}
