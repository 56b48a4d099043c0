/*
 * Each attack adds the meta info's damageInfo twice, without calling Copy, and plays the first
 * animation.
 */
using System.Collections.Generic;

public class HappyTeddyWeapon : EquipmentScriptBase
{
	private int _COUNT_ATTACK_PER_ANIM = 2;

	public override WeaponDamageInfo OnAttackStart(UnitModel actor, UnitModel target)
	{
		List<DamageInfo> list = new List<DamageInfo>();
		for (int i = 0; i < _COUNT_ATTACK_PER_ANIM; i++)
		{
			list.Add(model.metaInfo.damageInfo);
		}
		return new WeaponDamageInfo(model.metaInfo.animationNames[0], list.ToArray());
	}
}
