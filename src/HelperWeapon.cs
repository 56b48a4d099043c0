/*
 * Attacks are six entries of the meta info's damageInfo, added without Copy, with the first
 * animation.
 */
using System.Collections.Generic;

public class HelperWeapon : EquipmentScriptBase
{
	private int _COUNT_ATTACK_PER_ANIM = 6;

	public override WeaponDamageInfo OnAttackStart(UnitModel actor, UnitModel target)
	{
		List<DamageInfo> list = new List<DamageInfo>();
		for (int i = 0; i < _COUNT_ATTACK_PER_ANIM; i++)
		{
			list.Add(model.metaInfo.damageInfo);
		}
		return new WeaponDamageInfo(model.metaInfo.animationNames[0], list.ToArray());
	}

	/// <summary>
	/// Returns true directly, without calling the base implementation.
	/// </summary>
	public override bool OnGiveDamage(UnitModel actor, UnitModel target, ref DamageInfo dmg)
	{
		return true;
	}
}
