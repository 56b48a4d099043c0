/*
 * Drives the monster's animator through an integer State, a Move flag and a Resurrect flag. It
 * also shows a transform effect; when the effect ends it is hidden again and reported to the
 * BeautyBeast logic. Of the animator event interface members, only the no-argument OnCalled does
 * anything.
 */
using UnityEngine;

public class BeautyBeastAnim : CreatureAnimScript, IAnimatorEventCalled
{
    public GameObject TransformEffect;

    const string state = "State";
    const string resurrect = "Resurrect";

    private BeautyBeast script;

    /// <summary>
    /// The effect starts hidden and appears only after TransformEffectStart.
    /// </summary>
    public void SetScript(BeautyBeast script)
    {
        this.script = script;
        this.TransformEffect.SetActive(false);
    }

    public void TransformEffectStart()
    {
        this.TransformEffect.SetActive(true);
    }

    public void OnTransformEffectEnded()
    {
        this.TransformEffect.SetActive(false);
        script.OnSpecialAnimEnded();
    }

    public void SetState(int index)
    {
        this.animator.SetInteger(state, index);
    }

    public int GetState()
    {
        return this.animator.GetInteger(state);
    }

    public void Resurrrect()
    {
        this.animator.SetInteger(state, 0);
        this.animator.SetBool(resurrect, true);
    }

    public override void Move()
    {
        this.animator.SetBool("Move", true);
    }

    public override void Stop()
    {
        this.animator.SetBool("Move", false);
    }

    void Kill()
    {
        this.animator.SetInteger("Kill", 1);
    }

    void Attract()
    {
        this.animator.SetBool("Attract", true);
    }

    /// <summary>
    /// The no-argument event hides the effect and notifies the script, so the end of the effect is
    /// tied to this event.
    /// </summary>
    public void OnCalled()
    {
        this.OnTransformEffectEnded();
    }

    public void OnCalled(int i)
    {
    }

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

    /// <summary>
    /// Needs SetScript first; the sound plays through the monster's unit with linear rolloff.
    /// </summary>
    public void SoundMake(string src)
    {
        this.script.Unit.PlaySound(src, AudioRolloffMode.Linear);
    }
}
