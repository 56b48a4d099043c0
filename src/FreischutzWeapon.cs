/*
 * Adds 3 to both damage bounds for each of equipment ids 400103 and 300103 the wielder has, spawns
 * one bullet effect per attack, and plays sounds on animation events. OnAttackStart clears init
 * and, for a worker, hooks OnAnimCalled into its animation event handler. The first OnGiveDamage
 * of an attack, when the wielder is in a passage, spawns a bullet that flies in the facing
 * direction to the passage's far bound and then sets init. Later hits in the same sequence spawn
 * nothing, and OnAttackEnd clears init for the next attack.
 */
using UnityEngine;

public class FreischutzWeapon : EquipmentScriptBase
{
	private const string sound_src = "creature/Freischutz/";

	private bool init;

	/// <summary>
	/// Bullet spawn offset from the wielder's view position, mirrored in x by facing direction and
	/// scaled by the passage's scaleFactor.
	/// </summary>
	private Vector3 fixedPosition = new Vector3(1.6f, 1.4f, 0f);

	public override DamageInfo GetDamage(UnitModel actor)
	{
		if (actor != null)
		{
			DamageInfo damage = base.GetDamage(actor);
			// Both bonuses stack: with both items a 10–15 range becomes 16–21.
			if (actor.HasEquipment(400103))
			{
				damage.min += 3f;
				damage.max += 3f;
			}
			if (actor.HasEquipment(300103))
			{
				damage.min += 3f;
				damage.max += 3f;
			}
			return damage;
		}
		return base.GetDamage(actor);
	}

	public override bool OnGiveDamage(UnitModel actor, UnitModel target, ref DamageInfo dmg)
	{
		if (!init && actor.GetMovableNode().currentPassage != null)
		{
			PassageObjectModel currentPassage = actor.GetMovableNode().currentPassage;
			float scaleFactor = currentPassage.scaleFactor;
			float east = 0f;
			float west = 0f;
			float targetX = 0f;
			float direction = 1f;
			currentPassage.GetVerticalRange(ref east, ref west);
			GameObject gameObject = Prefab.LoadPrefab("Effect/Invoke/DamageInfo/FreischutzWeaponBullet");
			FreischutzWeaponBullet component = gameObject.GetComponent<FreischutzWeaponBullet>();
			// Facing left sets dir to -1 and aims at the east bound from GetVerticalRange;
			// otherwise dir is 1 and the aim is the west bound.
			if (actor.GetMovableNode().GetDirection() == UnitDirection.LEFT)
			{
				direction = -1f;
				component.dir = direction;
				targetX = east;
			}
			else
			{
				direction = 1f;
				component.dir = direction;
				targetX = west;
			}
			gameObject.transform.position = actor.GetCurrentViewPosition() + new Vector3(fixedPosition.x * direction, fixedPosition.y, fixedPosition.z) * scaleFactor;
			// A negative x scale mirrors the bullet for left-facing shots, and the halved
			// scaleFactor sizes it to the passage.
			gameObject.transform.localScale = new Vector3(direction * scaleFactor / 2f, scaleFactor / 2f, scaleFactor / 2f);
			component.target = new Vector3(targetX, gameObject.transform.position.y, gameObject.transform.position.z);
			component.Active();
			init = true;
		}
		return base.OnGiveDamage(actor, target, ref dmg);
	}

	public override void OnAttackEnd(UnitModel actor, UnitModel target)
	{
		init = false;
		base.OnAttackEnd(actor, target);
	}

	public override WeaponDamageInfo OnAttackStart(UnitModel actor, UnitModel target)
	{
		init = false;
		if (actor is WorkerModel)
		{
			WorkerModel workerModel = actor as WorkerModel;
			workerModel.GetWorkerUnit().animEventHandler.SetAnimEvent(OnAnimCalled);
		}
		return base.OnAttackStart(actor, target);
	}

	private void OnAnimCalled(int i)
	{
		switch (i)
		{
		case 0:
			SoundEffectPlayer.PlayOnce("creature/Freischutz/Freischutz_Portal", model.owner.GetCurrentViewPosition());
			break;
		case 1:
			SoundEffectPlayer.PlayOnce("creature/Freischutz/Freischutz_Create", model.owner.GetCurrentViewPosition());
			break;
		}
	}
}
