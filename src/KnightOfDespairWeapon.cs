/*
 * Picks an attack pattern by random roll: below _patternProb (0.3) it plays the first animation
 * with ten hits, otherwise the second animation with one hit.
 */
using System.Collections.Generic;
using UnityEngine;

public class KnightOfDespairWeapon : EquipmentScriptBase
{
	private const float _patternProb = 0.3f;

	public override WeaponDamageInfo OnAttackStart(UnitModel actor, UnitModel target)
	{
		List<DamageInfo> list = new List<DamageInfo>();
		string a_name = string.Empty;
		float value = Random.value;
		if (value < 0.3f)
		{
			list.Add(model.metaInfo.damageInfos[0].Copy());
			// The first entry opens the sequence, and nine hits from the second entry follow.
			for (int i = 0; i < 9; i++)
			{
				list.Add(model.metaInfo.damageInfos[1].Copy());
			}
			a_name = model.metaInfo.animationNames[0];
		}
		else
		{
			list.Add(model.metaInfo.damageInfos[0].Copy());
			a_name = model.metaInfo.animationNames[1];
		}
		return new WeaponDamageInfo(a_name, list.ToArray());
	}
}
