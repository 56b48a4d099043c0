/*
 * Drives the egg animator, with a Half trigger for the half-health pose and a Dead trigger on
 * death.
 */
using System;

public class BossEggAnim : CreatureAnimScript
{
	public void OnHalf()
	{
		animator.SetTrigger("Half");
	}

	public void OnDead()
	{
		animator.SetTrigger("Dead");
	}

	public override bool HasDeadMotion()
	{
		return true;
	}

	public override void PlayDeadMotion()
	{
		base.PlayDeadMotion();
		OnDead();
	}
}
