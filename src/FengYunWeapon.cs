/*
 * Builds each attack as one copied hit from the first damage entry followed by two copied hits
 * from the second, played with the first animation.
 */
using System.Collections.Generic;

public class FengYunWeapon : EquipmentScriptBase
{
	public override WeaponDamageInfo OnAttackStart(UnitModel actor, UnitModel target)
	{
		List<DamageInfo> list = new List<DamageInfo>();
		string a_name = string.Empty;
		list.Add(model.metaInfo.damageInfos[0].Copy());
		for (int i = 0; i < 2; i++)
		{
			list.Add(model.metaInfo.damageInfos[1].Copy());
		}
		a_name = model.metaInfo.animationNames[0];
		return new WeaponDamageInfo(a_name, list.ToArray());
	}
}
