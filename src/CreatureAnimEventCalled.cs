/*
 * Base for creature animators driven by animation events: it maps Move, Stop, Kill, Attract and
 * Attack to animator parameters and provides empty virtual hooks that subclasses override.
 */
using UnityEngine;

public class CreatureAnimEventCalled : CreatureAnimScript , IAnimatorEventCalled{
	public override void Move()
	{
		// Checks initialization and the Move parameter first, so animators lacking it are left
		// untouched.
		if(animator.isInitialized && AnimatorUtil.HasParameter(animator, "Move"))
			animator.SetBool("Move", true);
	}

	public override void Stop()
	{
		if(animator.isInitialized && AnimatorUtil.HasParameter(animator, "Move"))
			animator.SetBool("Move", false);
	}

	public virtual void Kill()
	{
		animator.SetInteger("Kill", 1);
	}

	public virtual void Attract()
	{
		animator.SetBool("Attract", true);
	}

	public virtual void Attack()
	{
		animator.SetBool("Attack", true);
	}

	public virtual void OnCalled()
	{

	}

	public virtual void OnCalled(int i)
	{

	}

	public virtual void AgentReset()
	{

	}

	public virtual void SimpleReset()
	{
	
	}

	//오버라이드용 함수
	public virtual void AnimatorEventInit(){}
	public virtual void CreatureAnimCall(int i, CreatureBase script){}
	public virtual void AttackCalled(int i){}
	public virtual void AttackDamageTimeCalled(){}

	public virtual void SoundMake(string src){}

	public override void StopMoving()
	{
		// StopMoving goes through Stop, so an override of Stop also covers it.
		Stop();
	}
}
