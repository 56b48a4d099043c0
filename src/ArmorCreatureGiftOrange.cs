/*
 * Attaches the ArmorCreatureFire_Orange effect prefab to an agent's unit on equip and destroys it
 * on release.
 */
using System;

public class ArmorCreatureGiftOrange : EquipmentScriptBase
{
	private UnityEngine.GameObject effect;

	public ArmorCreatureGiftOrange()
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
		effect = Prefab.LoadPrefab("Effect/Creature/ArmorCreature/ArmorCreatureFire_Orange");
		effect.transform.parent = tar.GetUnit().transform;
		// The position is local to the unit, so the effect travels with the agent.
		effect.transform.localPosition = new UnityEngine.Vector3(0f, 0.79f, 1.28f);
		effect.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
	}

	public override void OnRelease()
	{
		UnityEngine.Object.Destroy(effect);
	}
}
