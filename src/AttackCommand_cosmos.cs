/*
 * Creature attack variant that replaces the base GiveDamage. It calls the actor's
 * OnGiveDamageByWeapon, plays the hit sound and spawns a lateral effect at the target's view
 * position. SetAttackType chooses the effect: 1 selects the upward variants and any other value
 * the level ones, while the actor's facing picks right or left. Each effect object gets an
 * AutoDestroyer with destroyTime 2.
 */
using UnityEngine;

public class AttackCommand_cosmos : AttackCommand_creature
{
	public const string hitLeftEffect = "Effect/Creature/Cosmos/Cosmos-lateral-left";
	public const string hitRightEffect = "Effect/Creature/Cosmos/Cosmos-lateral-right";

	public const string hitLeftUpEffect = "Effect/Creature/Cosmos/Cosmos-lateral-left-up";
	public const string hitRightUpEffect = "Effect/Creature/Cosmos/Cosmos-lateral-right-up";

	/// <summary>
	/// Defaults to 0, so the level effects are used unless SetAttackType(1) is called.
	/// </summary>
	private int attackType = 0;
	public AttackCommand_cosmos(UnitModel target) :
	base(target)
	{ }

	public override void OnInit(CreatureModel creature, CreatureCommandQueue cmdQueue)
	{
		base.OnInit(creature, cmdQueue);
	}

	public void SetAttackType(int attackType)
	{
		this.attackType = attackType;
	}

	public override void GiveDamage()
	{
		actor.OnGiveDamageByWeapon();
		actor.Unit.PlaySound("hit");

		if (attackType == 1)
		{
			// Facing RIGHT uses the right effect; any other direction falls through to the left
			// one.
			if (actor.GetMovableNode().GetDirection() == UnitDirection.RIGHT)
			{				
				GameObject effectObj = Prefab.LoadPrefab(hitRightUpEffect);
				effectObj.transform.localPosition = target.GetCurrentViewPosition();

				AutoDestroyer cd = effectObj.AddComponent<AutoDestroyer>();
				cd.destroyTime = 2f;
			}
			else
			{
				GameObject effectObj = Prefab.LoadPrefab(hitLeftUpEffect);
				effectObj.transform.localPosition = target.GetCurrentViewPosition();

				AutoDestroyer cd = effectObj.AddComponent<AutoDestroyer>();
				cd.destroyTime = 2f;
			}
		}
		else	
		{
			if (actor.GetMovableNode().GetDirection() == UnitDirection.RIGHT)
			{
				GameObject effectObj = Prefab.LoadPrefab(hitRightEffect);
				effectObj.transform.localPosition = target.GetCurrentViewPosition();

				AutoDestroyer cd = effectObj.AddComponent<AutoDestroyer>();
				cd.destroyTime = 2f;
			}
			else
			{
				GameObject effectObj = Prefab.LoadPrefab(hitLeftEffect);
				effectObj.transform.localPosition = target.GetCurrentViewPosition();

				AutoDestroyer cd = effectObj.AddComponent<AutoDestroyer>();
				cd.destroyTime = 2f;
			}
		}
	}

}
