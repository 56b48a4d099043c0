/*
 * Damages whatever enters a death angel's trigger circle while the creature is escaped.
 * OnTriggerEnter2D requires an assigned DeathAngel in that state and passes the collider to
 * CheckCollision. CheckCollision finds the unit behind the collider's UnitMouseEventTarget and
 * calls GiveGlobalDamage on that unit's model if it can be hit.
 */
using UnityEngine;

namespace WhiteNightSpace;

[RequireComponent(typeof(CircleCollider2D))]
public class DeathAngelAttackCollider : MonoBehaviour
{
	public DeathAngel _deathAngel;

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (_deathAngel == null || !_deathAngel.model.IsEscapedOnlyEscape())
		{
			return;
		}
		CheckCollision(collision);
	}

	public void CheckCollision(Collider2D collision)
	{
		// Any exception while resolving or damaging a target is swallowed, so that collision
		// simply deals no damage.
		try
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
			// Unit types are tried in the order officer, agent, creature, child creature, rabbit;
			// the first component found decides, and dead or untargetable models are skipped.
			if (target.GetComponent<OfficerUnit>() != null)
			{
				OfficerModel model = target.GetComponent<OfficerUnit>().model;
				if (!model.IsDead() && model.IsAttackTargetable())
				{
					_deathAngel.GiveGlobalDamage(model);
				}
			}
			else if (target.GetComponent<AgentUnit>() != null)
			{
				AgentModel model2 = target.GetComponent<AgentUnit>().model;
				if (!model2.IsDead() && model2.IsAttackTargetable())
				{
					_deathAngel.GiveGlobalDamage(model2);
				}
			}
			else if (target.GetComponent<CreatureUnit>() != null)
			{
				CreatureModel model3 = target.GetComponent<CreatureUnit>().model;
				// Apostles are spared, and so is any DeathAngel creature, including this one.
				if (!(model3.script is DeathAngelApostle))
				{
					if (!(model3.script is DeathAngel) && !(model3.hp <= 0f) && model3.IsAttackTargetable())
					{
						_deathAngel.GiveGlobalDamage(model3);
					}
				}
				else
				{
					Debug.Log("Here");
				}
			}
			else if (target.GetComponent<ChildCreatureUnit>() != null)
			{
				ChildCreatureModel model4 = target.GetComponent<ChildCreatureUnit>().Model;
				if (!(model4.script is DeathAngelApostle))
				{
					if (!(model4.hp <= 0f) && model4.IsAttackTargetable())
					{
						_deathAngel.GiveGlobalDamage(model4);
					}
				}
				else
				{
					Debug.Log("Here2");
				}
			}
			else
			{
				// Rabbits are checked only for targetability, with no death or hp test.
				if (!(target.GetComponent<RabbitUnit>() != null))
				{
					return;
				}
				RabbitModel model5 = target.GetComponent<RabbitUnit>().model;
				if (model5.IsAttackTargetable())
				{
					_deathAngel.GiveGlobalDamage(model5);
				}
			}
		}
		catch (System.Exception)
		{
		}
	}
}
