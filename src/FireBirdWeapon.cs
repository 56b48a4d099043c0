/*
 * Every attack is _COUNT_ATTACK_PER_ANIM (two) copies of the first damage entry, shown with the
 * first animation name from the weapon's meta info.
 */
using System.Collections.Generic;

public class FireBirdWeapon : EquipmentScriptBase
{
	private int _COUNT_ATTACK_PER_ANIM = 2;

	public override WeaponDamageInfo OnAttackStart(UnitModel actor, UnitModel target)
	{
		List<DamageInfo> list = new List<DamageInfo>();
		for (int i = 0; i < _COUNT_ATTACK_PER_ANIM; i++)
		{
			list.Add(model.metaInfo.damageInfos[0].Copy());
		}
		return new WeaponDamageInfo(model.metaInfo.animationNames[0], list.ToArray());
	}
}
