/*
 * Animates the Cosmos creature from a CreatureModel, and SetModel wires the event handler's damage
 * and attack-end calls to this class. An attack either picks or is given type 0 or 1. The type is
 * stored in lastAttackType so the damage call can pass the same type to the model's current cosmos
 * attack command.
 */
using UnityEngine;

public class CosmosAnim : CreatureAnimEventCalled
{
	CreatureModel model;

	public AnimatorEventHandler animEventHandler;

	private int lastAttackType;

	
	public void SetModel(CreatureModel model)
	{
		this.model = model;	
		animEventHandler.SetDamageEvent(this.AttackDamageTimeCalled);
		animEventHandler.SetAttackEndEvent(this.AttackEnd);
	}

	public override void Move()
	{
		animator.SetBool("Move", true);
	}

	public override void StopMoving()
	{
		animator.SetBool("Move", false);
	}

	public override void Attack()
	{
		// Random.Range with int bounds excludes the upper bound, so this is 0 or 1.
		lastAttackType = Random.Range(0, 2);
		animator.SetBool("Attack",true);
		animator.SetInteger("AttackType", lastAttackType);
	}

	public void Attack1()
	{
		lastAttackType = 0;
		animator.SetBool("Attack",true);
		animator.SetInteger("AttackType", 0);
	}

	public void Attack2()
	{
		lastAttackType = 1;
		animator.SetBool("Attack",true);
		animator.SetInteger("AttackType", 1);
	}

	public void ChangeForm()
	{
		animator.SetBool("Change",true);
	}

	public void ReturnForm()
	{
		animator.SetBool("Change", false);
	}

	public void StartCast()
	{
		animator.SetBool("Casting", true);
	}

	public void FinishCast()
	{
		animator.SetBool("Casting", false);
	}

	public override void AttackDamageTimeCalled()
	{
		CreatureCommand command = model.GetCreatureCurrentCmd();
		// Damage is dealt only when the current command is a cosmos attack; otherwise the call
		// does nothing.
		if(command is AttackCommand_cosmos)
		{
			((AttackCommand_cosmos)command).SetAttackType(lastAttackType);
			((AttackCommand_cosmos)command).GiveDamage();
		}
	}

	public void Damage()
	{
		model.OnGiveDamageByWeapon();
	}

	public void AttackEnd()
	{
		model.OnEndAttackCycle();
	}


}
