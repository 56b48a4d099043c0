/*
 * Each attack rolls a random value: under 0.6 it plays the first animation with five hits,
 * otherwise it plays the second animation with ten hits.
 */
using System.Collections.Generic;
using UnityEngine;

public class LongBirdWeapon : EquipmentScriptBase
{
	public override WeaponDamageInfo OnAttackStart(UnitModel actor, UnitModel target)
	{
		float num = Random.Range(0f, 1f);
		List<DamageInfo> list = new List<DamageInfo>();
		string a_name = string.Empty;
		if ((double)num < 0.6)
		{
			for (int i = 0; i < 5; i++)
			{
				list.Add(model.metaInfo.damageInfos[0].Copy());
			}
			a_name = model.metaInfo.animationNames[0];
		}
		else
		{
			// Entries 1–3 come in order, then seven hits of entry 4, so damageInfos needs at least
			// five entries.
			for (int j = 0; j < 3; j++)
			{
				list.Add(model.metaInfo.damageInfos[j + 1].Copy());
			}
			for (int k = 0; k < 7; k++)
			{
				list.Add(model.metaInfo.damageInfos[4].Copy());
			}
			a_name = model.metaInfo.animationNames[1];
		}
		return new WeaponDamageInfo(a_name, list.ToArray());
	}
}
