/*
 * Drives the core's animator speed and its phase trigger, and each frame scales middlePivot by
 * destroyCurve sampled at the rate of the close timer on Script.BossBase. Once that timer has a
 * positive maxTime and has reached it, the pivot is forced to zero scale.
 */
using UnityEngine;

public class ChokhmahCoreAnim : CreatureAnimEventCalled {
	private ChokhmahCoreScript _script;

	public Transform middlePivot;
	public AnimationCurve destroyCurve;
	public float startEffectTime = 3.0f;

	public ChokhmahCoreScript Script
	{
		get { return _script; }
	}

	/// <summary>
	/// Read through Script, so SetScript must run before the first Update.
	/// </summary>
	private UnscaledTimer closeTimer { get { return Script.BossBase._closeTimer; } }

	public void SetScript(ChokhmahCoreScript script)
	{
		this._script=script	;
	}

	public void SetAnimSpeed(float speed)
	{
		// Checked first because the animator may have no Speed parameter.
		if(AnimatorUtil.HasParameter(animator, "Speed"))
			animator.SetFloat("Speed", speed);
	}

	public void OnChangePhase()
	{
		animator.SetTrigger("PhaseShift");
	}

	public override bool HasDeadMotion()
	{
		return true;
	}

	public override void PlayDeadMotion()
	{
		
	}

	public void Update()
	{
		if(closeTimer.started)
		{
			float rate = closeTimer.Rate;
			middlePivot.transform.localScale = Vector3.one * destroyCurve.Evaluate(rate);
		}

		if(closeTimer.maxTime > 0.0f && closeTimer.elapsed >= closeTimer.maxTime)
		{
			middlePivot.transform.localScale = Vector3.zero;
		}
	}
}
