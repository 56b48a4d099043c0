/*
 * Animates the Circus dusk creature: public methods set Move, Attack, AttackType and IsInElevator
 * on the animator, and numbered animation calls come back through OnCalled to the CircusDusk
 * script. Damage calls also spawn a matching effect prefab scaled to the creature. SetScript must
 * run first, since the callbacks and MakeEffect read script.
 */
using UnityEngine;
using Spine.Unity;

public class CircusDuskAnim : CreatureAnimEventCalled
{
	const string _effectSrc = "Effect/Creature/CircusDusk/";
	const string _effect_dead = "CircusDuskDeadEffect";
	const string _effcet_attack = "CircusDuskAttackEffect";
	const string _effcet_back = "CircusDuskBackEffect";
	const string _effcet_front = "CircusDuskFrontEffect";

	CircusDusk script;

	SpineOptimizerModule _module;

	public void SetScript(CircusDusk script)
	{
		this.script = script;

		_module = new SpineOptimizerModule(animator.GetComponent<SkeletonRenderer>(), script.model);
	}

	void Update()
	{
		if(_module != null) _module.Update();
	}
	public bool IsMoving()
	{
		return animator.GetBool("Move");
	}

	public bool IsAttacking()
	{
		return animator.GetBool("Attack");
	}

	public void OnMove()
	{
		animator.SetBool("Move",true);
	}

	public void OnStop()
	{
		animator.SetBool("Move", false);
		animator.SetTrigger("MoveEnd");
	}

	public void OnAttackStart(int attackType)
	{
		animator.SetInteger("AttackType", attackType);
		animator.SetBool("Attack", true);
	}

	void AttackEnd()
	{
		// The script is told the attack ended before the Attack flag is cleared.
		script.OnAttackEnd();
		animator.SetBool("Attack", false);
	}

	void AttackDamage()
	{
		script.OnAttackDamage();
	}

	void SpecialDamage(bool isFront)
	{
		script.OnSpecialDamage(isFront);
	}

	public void SetInElevator(bool inElevator)
	{
		animator.SetBool("IsInElevator", inElevator);
	}

	void BreakDown()
	{
		script.OnBreakDown();
	}

	void MakeEffect(string src)
	{
		// Facing left mirrors x, and the movable's currentScale scales all axes, so scale 0.8
		// facing left gives (-0.8, 0.8, 0.8); with no movable the effect keeps scale one.
		Vector3 scale = Vector3.one;
		float currScale = 1.0f;

		if(script.movable != null)
		{
			currScale = script.movable.currentScale;
			if(script.movable.GetDirection() == UnitDirection.LEFT)
				scale.x = -1.0f;
		}

		GameObject effect = Prefab.LoadPrefab(_effectSrc + src);
		effect.transform.position = this.gameObject.transform.position;
		effect.transform.localScale = scale * currScale;	
	}

	void DeadEffect()
	{
		script.OnDeadEffect();
		MakeEffect(_effect_dead);
	}

	public override void OnCalled(int i)
	{
		base.OnCalled(i);
		// Codes: 0 ends the attack, 1 is attack damage, 2 is back special damage, 3 is front
		// special damage, 4 is break down, and 10 is the dead effect; other codes do nothing here.
		switch(i)
		{
			case 0:
				AttackEnd();
				break;
			case 1:
				AttackDamage();
				MakeEffect(_effcet_attack);
				break;
			case 2:
				SpecialDamage(false);
				MakeEffect(_effcet_back);
				break;
			case 3:
				SpecialDamage(true);
				MakeEffect(_effcet_front);
				break;
			case 4:
				BreakDown();
				break;
			case 10:
				DeadEffect();
				break;
		}
	}

	public override bool HasDeadMotion()
	{
		return true;
	}

	public override void PlayDeadMotion()
	{
		base.PlayDeadMotion();
		animator.SetTrigger("Dead");
	}
}
