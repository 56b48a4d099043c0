/*
 * Drives the Queen Bee animator and answers its event interface. Emit records whether the emission
 * is global. The later no-argument OnCalled event tells the script the emission finished and, only
 * for a global emission, shows the global effect. Most other interface methods have empty bodies.
 */
using UnityEngine;

public class QueenBeeAnim : CreatureAnimScript, IAnimatorEventCalled
{
	private QueenBee script;
	public GameObject globalEffect;
	
	private bool currentGlobal;

	public void SetScript(QueenBee script)
	{
		this.script = script;
	}

	public override void Move()
	{
		animator.SetBool("Move", true);
	}

	public override void Stop()
	{
		animator.SetBool("Move", false);
	}

	void Kill()
	{
		animator.SetInteger("Kill", 1);
	}

	void Attract()
	{
		animator.SetBool("Attract", true);
	}

	public void Emit(bool isGloal)
	{
		animator.SetBool("Emit", true);
		currentGlobal = isGloal;
	}

	public void OnCalled()
	{
		script.AfterEmit();
		if(currentGlobal)
		{
			globalEffect.SetActive(true);
		}
	}

	public void OnCalled(int i)
	{
		switch(i)
		{
			case 0:
				break;
		}
	}

	public void AgentReset() { }
	public void SimpleReset() { }
	public void AnimatorEventInit() { }
	public void CreatureAnimCall(int i, CreatureBase script) { }
	public void AttackCalled(int i) { }
	public void AttackDamageTimeCalled() { }

    public void SoundMake(string src)
    {
		// Routes the clip name to the unit stored on the script, so SetScript must have run.
		script.Unit.PlaySound(src);
    }
}
