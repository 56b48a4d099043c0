/*
 * Attaches the ArmorCreatureFire_RED effect prefab to an agent's unit on equip and destroys it on
 * release.
 */
using System;

public class ArmorCreatureGiftRed : EquipmentScriptBase
{
	private UnityEngine.GameObject effect;

	public ArmorCreatureGiftRed()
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
		effect = Prefab.LoadPrefab("Effect/Creature/ArmorCreature/ArmorCreatureFire_RED");
		effect.transform.parent = tar.GetUnit().transform;
		// The local offset keeps the effect fixed relative to the moving agent.
		effect.transform.localPosition = new UnityEngine.Vector3(0f, 0.79f, 1.28f);
		effect.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
	}

	public override void OnRelease()
	{
		UnityEngine.Object.Destroy(effect);
	}
}
