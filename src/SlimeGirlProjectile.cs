/*
 * Moves a projectile effect forward each physics step and destroys it once it passes its target x
 * or hits a unit. Its collider child forwards contacts to CollisionCheck, which picks the first
 * matching unit type and skips dead or untargetable units. The owning SlimeGirl then decides
 * whether the hit counts and applies its effect.
 */
using UnityEngine;

public class SlimeGirlProjectile : MonoBehaviour
{
	private const float _effectSpeed = 15f;

	public Transform _effect;

	public Vector3 target;

	public float dir;

	private CreatureModel Model => script.model;

	public SlimeGirl script { get; set; }

	private void FixedUpdate()
	{
		// The effect moves along its local x at 15 units per second, which is 0.3 units per step
		// when fixedDeltaTime is 0.02.
		_effect.Translate(15f * Time.fixedDeltaTime, 0f, 0f);
		// dir only chooses the comparison: a positive value means the projectile travels toward
		// larger x.
		if (dir > 0f)
		{
			if (_effect.position.x > target.x)
			{
				Destroy();
			}
		}
		else if (_effect.position.x < target.x)
		{
			Destroy();
		}
	}

	public void CollisionCheck(Collider2D collision)
	{
		UnitMouseEventTarget component = collision.GetComponent<UnitMouseEventTarget>();
		if (component == null)
		{
			return;
		}
		MonoBehaviour target = component.target;
		if (target == null)
		{
			return;
		}
		if ((bool)target.GetComponent<OfficerUnit>())
		{
			OfficerModel model = target.GetComponent<OfficerUnit>().model;
			if (!model.IsDead())
			{
				CheckUnit(model);
			}
		}
		else if ((bool)target.GetComponent<AgentUnit>())
		{
			AgentModel model2 = target.GetComponent<AgentUnit>().model;
			if (!model2.IsDead())
			{
				CheckUnit(model2);
			}
		}
		else if ((bool)target.GetComponent<CreatureUnit>())
		{
			CreatureModel model3 = target.GetComponent<CreatureUnit>().model;
			// MagicalGirl creatures are excluded as targets.
			if (!(model3.script is MagicalGirl) && !(model3.hp <= 0f))
			{
				CheckUnit(model3);
			}
		}
		else if ((bool)target.GetComponent<ChildCreatureUnit>())
		{
			ChildCreatureModel model4 = target.GetComponent<ChildCreatureUnit>().Model;
			if (!(model4.hp <= 0f))
			{
				CheckUnit(model4);
			}
		}
		else if ((bool)target.GetComponent<RabbitUnit>())
		{
			RabbitModel model5 = target.GetComponent<RabbitUnit>().model;
			if (model5.IsAttackTargetable())
			{
				CheckUnit(model5);
			}
		}
	}

	private void CheckUnit(UnitModel unit)
	{
		if (script.CheckIfProjectileHit(unit))
		{
			MakeDamage(unit);
		}
	}

	private void MakeDamage(UnitModel unit)
	{
		script.OnProjectileHit(unit);
		Destroy();
	}

	private void Destroy()
	{
		Object.Destroy(base.gameObject);
	}
}
