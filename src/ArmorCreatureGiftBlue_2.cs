/*
 * Attaches the ArmorCreatureFire_Blue_2 effect prefab to an agent's unit on equip and destroys it
 * on release.
 */
using System;

public class ArmorCreatureGiftBlue_2 : EquipmentScriptBase
{
	private UnityEngine.GameObject effect;

	public ArmorCreatureGiftBlue_2()
	{
	}

	public override void OnEquip(UnitModel actor)
	{
		AgentModel tar = actor as AgentModel;
		// Non-agents and agents without a unit get no effect, which leaves the field null for
		// OnRelease.
		if (tar == null || tar.GetUnit() == null)
		{
			return;
		}
		effect = Prefab.LoadPrefab("Effect/Creature/ArmorCreature/ArmorCreatureFire_Blue_2");
		effect.transform.parent = tar.GetUnit().transform;
		// The offset is relative to the unit, so the effect follows the agent as it moves.
		effect.transform.localPosition = new UnityEngine.Vector3(0f, 0.79f, 1.28f);
		effect.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
	}

	public override void OnRelease()
	{
		UnityEngine.Object.Destroy(effect);
	}
}
