/*
 * Keeps the owning YinAndYangBase informed of which officers, agents and targetable rabbits
 * overlap its box collider, adding them on enter and removing them on exit. SetScript must be
 * called before any trigger fires. EnableCollider switches the box on or off, which stops or
 * resumes these callbacks.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class YinAndYangCollisionChecker : MonoBehaviour
{
	private YinAndYangBase _script;

	public void SetScript(YinAndYangBase s)
	{
		_script = s;
	}

	public void EnableCollider(bool state)
	{
		// Uses the BoxCollider2D that RequireComponent guarantees.
		GetComponent<BoxCollider2D>().enabled = state;
	}

	private void OnTriggerEnter2D(Collider2D collision)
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
		// Only the first matching component type is used, and dead units and untargetable rabbits
		// are never added.
		if ((bool)target.GetComponent<OfficerUnit>())
		{
			OfficerModel model = target.GetComponent<OfficerUnit>().model;
			if (!model.IsDead())
			{
				_script.AddCollisionUnit(model);
			}
		}
		else if ((bool)target.GetComponent<AgentUnit>())
		{
			AgentModel model2 = target.GetComponent<AgentUnit>().model;
			if (!model2.IsDead())
			{
				_script.AddCollisionUnit(model2);
			}
		}
		else if ((bool)target.GetComponent<CreatureUnit>())
		{
			// Creatures are not tracked.
		}
		else if ((bool)target.GetComponent<RabbitUnit>())
		{
			RabbitUnit component2 = target.GetComponent<RabbitUnit>();
			if (component2.model.IsAttackTargetable())
			{
				_script.AddCollisionUnit(component2.model);
			}
		}
	}

	private void OnTriggerExit2D(Collider2D collision)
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
		// Removal has no alive check, so a unit that died while inside is still removed when it
		// leaves.
		if ((bool)target.GetComponent<OfficerUnit>())
		{
			OfficerModel model = target.GetComponent<OfficerUnit>().model;
			_script.DelCollisionUnit(model);
		}
		else if ((bool)target.GetComponent<AgentUnit>())
		{
			AgentModel model2 = target.GetComponent<AgentUnit>().model;
			_script.DelCollisionUnit(model2);
		}
		else if ((bool)target.GetComponent<CreatureUnit>())
		{
			// Creatures are not tracked.
		}
		else if ((bool)target.GetComponent<RabbitUnit>())
		{
			RabbitUnit component3 = target.GetComponent<RabbitUnit>();
			_script.DelCollisionUnit(component3.model);
		}
	}
}
