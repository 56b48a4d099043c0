/*
 * Toggles Move directly without parameter checks; its private Attack clears Move before setting
 * Attack.
 */
using UnityEngine;

public class DummyCreatureAnim : CreatureAnimScript
{
	public override void Move()
	{
		animator.SetBool("Move", true);
	}

	public override void Stop()
	{
		animator.SetBool("Move", false);
	}

	private void Kill()
	{

	}

	private void Attack()
	{
		animator.SetBool("Move", false);
		animator.SetBool("Attack", true);
	}
	
	
}
