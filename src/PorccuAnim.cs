/*
 * Drives a Porccu creature's animator through boolean parameters and relays animation events back
 * to the Porccu script. SetScript must run first: it stores the script, builds the Spine optimizer
 * module that Update ticks each frame, and clears every parameter. Attack and dead-scene flows are
 * started from the script side. Numbered animation events arriving through OnCalled end them by
 * calling back into the script and clearing the matching flag.
 */
using UnityEngine;

public class PorccuAnim : CreatureAnimEventCalled {
	private Porccu script;
	private SpineOptimizerModule _module;

	#region Set Animator

	public void SetScript(Porccu script) {
		this.script = script;
		// Update skips the module while it is null, so nothing is ticked until this runs; Init
		// follows so every parameter starts false.
		_module = new SpineOptimizerModule(animator.GetComponent<Spine.Unity.SkeletonRenderer>(), script.model, 1f);
		Init();
	}

	private void Update()
    {
		if(_module != null)
			_module.Update();
    }

	public void Init() {
		animator.SetBool("Kill", false);
		animator.SetBool("Attack", false);
		animator.SetBool("Dead", false);
		animator.SetBool("Near", false);
		animator.SetBool("Escape", false);
	}

	public void OnSetDeadScene(bool near) {
		animator.SetBool("Kill", true);
		animator.SetBool("Near", near);
	}

	public void OnAttackStart(bool near) {
		animator.SetBool("Attack", true);
		animator.SetBool("Near", near);
	}

	void AttackEnd()
    {
		script.OnAttackEnd();
		animator.SetBool("Attack", false);
	}

	/// <summary>
	/// Event codes: 0 ends an attack, 1 reports a successful escape, 2 ends the dead scene, 10 and
	/// 11 play the two death sounds; any other code only reaches the base handler.
	/// </summary>
	public override void OnCalled(int i)
	{
		base.OnCalled(i);
		switch (i)
		{
			case 0:
				AttackEnd();
				break;
			case 1:
				EscapeSuccess();
				break;
			case 2:
				DeadSceneEnd();
				break;
			case 10:
				MakeDeadSound();
				break;
			case 11:
				MakeDeadSceneSound();
				break;
		}
	}

	void MakeDeadSound()
    {
		script.OnMakeDeadSound();
    }

	void MakeDeadSceneSound()
    {
		script.OnMakeDeadSceneSound();
    }

	public override void AttackDamageTimeCalled()
	{
		base.AttackDamageTimeCalled();
		script.OnAttackDamageTimeCalled();
	}
    #endregion

	#region Get Function
	public bool IsAttacking ()
    {
		return animator.GetBool("Attack");
    }
	public bool IsAttackingNear ()
    {
		return animator.GetBool("Near");
    }
	public bool IsInDeadScene ()
    {
		// True only while Kill is set and no attack runs; for example, Kill true with Attack true
		// reads as attacking, not as the dead scene.
		return animator.GetBool("Kill") && !animator.GetBool("Attack");
    }

    #endregion
    public void OnEscape ()
    {
		animator.SetBool("Escape", true);
    }

	void EscapeSuccess()
    {
		script.OnEscapeSuccess();
    }
	void DeadSceneEnd()
    {
		// The script is notified before Kill is cleared, so IsInDeadScene still reads true during
		// that callback.
		script.OnDeadSceneEnd();
		animator.SetBool("Kill", false);
	}

    public override bool HasDeadMotion()
    {
        return true;
    }

    public override void PlayDeadMotion()
    {
		animator.SetBool("Dead", true);
    }
}
