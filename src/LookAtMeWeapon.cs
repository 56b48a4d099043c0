/*
 * Each attack is nine copied hits of the first damage entry, and every hit that lands adds a
 * LookAtMeWeaponDebuf to the target.
 */
using System.Collections.Generic;

public class LookAtMeWeapon : EquipmentScriptBase
{
	public override void OnGiveDamageAfter(UnitModel actor, UnitModel target, DamageInfo dmg)
	{
		base.OnGiveDamageAfter(actor, target, dmg);
		// Runs after the base handling, once for each hit that reaches the target.
		target.AddUnitBuf(new LookAtMeWeaponDebuf());
	}

	public override WeaponDamageInfo OnAttackStart(UnitModel actor, UnitModel target)
	{
		List<DamageInfo> list = new List<DamageInfo>();
		string a_name = string.Empty;
		for (int i = 0; i < 9; i++)
		{
			list.Add(model.metaInfo.damageInfos[0].Copy());
		}
		a_name = model.metaInfo.animationNames[0];
		return new WeaponDamageInfo(a_name, list.ToArray());
	}
}
