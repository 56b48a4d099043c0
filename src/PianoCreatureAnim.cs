/*
 * Drives the PianoCreature's move, attack, skill and death animations and relays animation events
 * to its script, which is told when damage lands and when an attack or skill ends.
 */
using UnityEngine;

public class PianoCreatureAnim : CreatureAnimEventCalled
{
	private PianoCreature script;

	public void SetScript(PianoCreature script)
	{
		this.script = script;
	}

	/// <summary>
	/// new hides the base member, so a call through a base-typed reference reaches the base
	/// version, not this one.
	/// </summary>
	public new void OnMove()
	{
		animator.SetBool("Move", true);
	}

	public new void OnStop()
	{
		animator.SetBool("Move", false);
	}

	public new void OnDie()
	{
		animator.SetTrigger("Dead");
	}

	public void OnAttackStart()
	{
		float value = Random.value;
		int attackType;
		// Random.value lies in [0, 1], so the two attack types are about equally likely.
		if (value < 0.5f)
		{
			attackType = 0;
		}
		else
		{
			attackType = 1;
		}
		animator.SetInteger("AttackType", attackType);
		animator.SetBool("Attack", true);
	}

	private void AttackEnd()
	{
		// The script is notified before the Attack flag clears, so IsAttacking still reads true
		// during that call.
		script.OnAttackEnd();
		animator.SetBool("Attack", false);
	}

	public void OnSkillStart()
	{
		animator.SetBool("Skill", true);
	}

	private void SkillEnd()
	{
		script.OnSkillEnd();
		animator.SetBool("Skill", false);
	}

	public bool IsAttacking()
	{
		bool result = false;
		result = animator.GetBool("Attack");
		return result;
	}

	public bool IsInSkill()
	{
		bool result = false;
		result = animator.GetBool("Skill");
		return result;
	}

	private void AttackDamage()
	{
		script.OnAttackDamage();
	}

	private void SkillDamage()
	{
		script.OnSkillDamage();
	}

	public override void AttackCalled(int i)
	{
		base.AttackCalled(i);
		switch (i)
		{
		case 0:
			AttackDamage();
			break;
		case 1:
			SkillDamage();
			break;
		}
	}

	public override void OnCalled(int i)
	{
		base.OnCalled(i);
		switch (i)
		{
		case 0:
			AttackEnd();
			break;
		case 1:
			SkillEnd();
			break;
		case 10:
			// Codes 10 to 13 play the escape, dead, attack and skill sounds.
			script.SoundMake(Piano.SoundKey.ESCAPE, 1f);
			break;
		case 11:
			script.SoundMake(Piano.SoundKey.DEAD, 1f);
			break;
		case 12:
			script.SoundMake(Piano.SoundKey.ATTACK, 1f);
			break;
		case 13:
			script.SoundMake(Piano.SoundKey.SKILL, 1f);
			break;
		}
	}
}
