/*
 * Plays a hit trigger on damage and, after the base death motion, swaps the alive object for the
 * dead one.
 */
using UnityEngine;

public class OutterGodMidnightAnim : CreatureAnimScript
{
	public GameObject alive;

	public GameObject dead;

	private OutterGodMidnight script;

	public void SetScript(OutterGodMidnight script)
	{
		this.script = script;
	}

	public void OnTakeDamage()
	{
		animator.SetTrigger("Attacked");
	}

	public override bool HasDeadMotion()
	{
		return true;
	}

	public override void PlayDeadMotion()
	{
		base.PlayDeadMotion();
		alive.SetActive(false);
		dead.SetActive(true);
	}
}
