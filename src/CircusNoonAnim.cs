/*
 * Animates the Circus noon creature: OnAttack stores the attack pattern and sets Attack, and
 * animation calls come back through OnCalled and AttackDamageTimeCalled to the CircusNoon script.
 * Each physics step it sets the bleed particles' gravity from the current passage, and the death
 * call attaches a dead effect to the creature.
 */
using UnityEngine;

public class CircusNoonAnim : CreatureAnimEventCalled
{
	public GameObject bleed;

	CircusNoon script;

	SpineOptimizerModule _module;

	public void SetScript(CircusNoon script)
	{
		this.script = script;

		_module = new SpineOptimizerModule(animator.GetComponent<Spine.Unity.SkeletonRenderer>(), script.model);
	}

	void Update()
	{
		if(_module != null) _module.Update();
	}

	public override bool HasDeadMotion()
	{
		return true;
	}

	public override void PlayDeadMotion()
	{
		animator.SetTrigger("Dead");
	}

	public override void OnCalled(int i)
	{
		base.OnCalled(i);
		switch(i)
		{
			case 0:
				AttackEnd();
				break;
			case 1:
				SkillDamage();
				break;
			case 2:
				OnDie();
				break;
		}
	}

	public bool IsAttacking()
	{
		// A disabled or inactive animator reports not attacking without reading the parameter.
		return animator.isActiveAndEnabled && animator.GetBool("Attack");
	}

	public void OnAttack(int i)
	{
		animator.SetInteger("Pattern", i);
		animator.SetBool("Attack", true);
	}

	void AttackEnd()
	{
		script.AttackEnd();
		animator.SetBool("Attack", false);
	}

	void SkillDamage()
	{
		script.SkillDamage();
	}

	public override void AttackDamageTimeCalled()
	{
		base.AttackDamageTimeCalled();
		script.AttackDamage();
	}

	public void OnMove()
	{
		animator.SetBool("Move",true);
	}

	public void OnStop()
	{
		animator.SetBool("Move",false);
	}

	public int GetAttackType()
	{
		return animator.GetInteger("Pattern");
	}

	override protected void FixedUpdate()
	{
		base.FixedUpdate();

		// Gravity is the passage scaleFactor times 3, so 0.5 gives 1.5; with no current passage
		// the last value stays.
		if(script.currentPassage != null)
		{
			ParticleSystem particle = bleed.GetComponent<ParticleSystem>();
			ParticleSystem.MainModule main = particle.main;
			ParticleSystem.MinMaxCurve curve = main.gravityModifier;
			curve.constant = script.currentPassage.scaleFactor * 3f;
			// The curve is a struct copy, so it must be written back for the change to apply.
			main.gravityModifier = curve;
		}
	}

	void OnDie()
	{
		GameObject gameObj = Prefab.LoadPrefab("Effect/Creature/CircusNoon/CircusNoonDeadEffect");
		gameObj.transform.SetParent(this.gameObject.transform);
		// Parented and reset so the effect sits at the creature's origin with its scale and
		// rotation.
		gameObj.transform.localPosition = Vector3.zero;
		gameObj.transform.localScale = Vector3.one;
		gameObj.transform.localRotation = Quaternion.identity;

		script.OnDie();
	}
}
