/*
 * Attaches the ArmorCreatureFire_Blue_1 effect prefab to an agent's unit on equip and destroys it
 * on release.
 */
using System;

public class ArmorCreatureGiftBlue_1 : EquipmentScriptBase
{
	private UnityEngine.GameObject effect;

	public ArmorCreatureGiftBlue_1()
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
		effect = Prefab.LoadPrefab("Effect/Creature/ArmorCreature/ArmorCreatureFire_Blue_1");
		effect.transform.parent = tar.GetUnit().transform;
		// The offset is in the unit's local space, so the effect moves with the agent.
		effect.transform.localPosition = new UnityEngine.Vector3(0f, 0.79f, 1.28f);
		effect.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
	}

	public override void OnRelease()
	{
		UnityEngine.Object.Destroy(effect);
	}
}
