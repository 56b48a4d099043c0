/*
 * Applies an inversion strike to any unit that enters its trigger. Health, and for humans and
 * rabbits also mental, becomes max minus current, and the unit then dies, panics or is suppressed
 * if that leaves it at zero. Contained creatures get their qliphoth counter inverted instead, and
 * several core and boss creature types are untouched.
 */
using UnityEngine;

public class YinAndYangDragonCollider : MonoBehaviour
{
	private void OnTriggerEnter2D(Collider2D collision)
	{
		UnitMouseEventTarget eventTarget = collision.GetComponent<UnitMouseEventTarget>();
		if (eventTarget == null)
		{
			return;
		}
		MonoBehaviour target = eventTarget.target;
		if (target == null)
		{
			return;
		}
		if ((bool)target.GetComponent<OfficerUnit>())
		{
			OfficerModel officer = target.GetComponent<OfficerUnit>().model;
			if (officer.IsDead() || officer.invincible)
			{
				return;
			}
			// With maxHp 100, a full-health officer drops to 0 and dies, while one at 30 rises to
			// 70. Death is checked before panic, so a unit with both values at zero dies.
			officer.hp = officer.maxHp - officer.hp;
			officer.mental = officer.maxMental - officer.mental;
			if (officer.hp <= 0f)
			{
				officer.OnDie();
			}
			else if (officer.mental <= 0f)
			{
				officer.Panic();
			}
		}
		else if ((bool)target.GetComponent<AgentUnit>())
		{
			AgentModel agent = target.GetComponent<AgentUnit>().model;
			// Agents whose current skill targets a Shelter creature are skipped.
			if (agent.IsDead() || (agent.currentSkill != null && agent.currentSkill.targetCreature.script is Shelter))
			{
				return;
			}
			if (agent.invincible)
			{
				return;
			}
			agent.hp = agent.maxHp - agent.hp;
			agent.mental = agent.maxMental - agent.mental;
			if (agent.hp <= 0f)
			{
				agent.OnDie();
			}
			else if (agent.mental <= 0f && !agent.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER))
			{
				agent.Panic();
			}
		}
		else if ((bool)target.GetComponent<CreatureUnit>())
		{
			CreatureModel creature = target.GetComponent<CreatureUnit>().model;
			if (!(creature.script is BinahCoreScript) && !(creature.script is GeburahCoreScript) && !(creature.script is WhiteNightSpace.DeathAngel) && !(creature.script is BlackSwan) && !(creature.script is BossBird))
			{
				if (creature.IsEscaped())
				{
					bool creatureCanTakeDamage = creature.script.CanTakeDamage(null, null);
					if (creatureCanTakeDamage && !(creature.hp <= 0f))
					{
						creature.hp = creature.maxHp - creature.hp;
						if (creature.hp <= 0f)
						{
							creature.Suppressed();
						}
					}
				}
				else if (creature.qliphothCounter > 0)
				{
					// With a maximum of 3, a counter of 3 becomes 0 and a counter of 1 becomes 2;
					// a counter already at 0 is left as it is.
					creature.SetQliphothCounter(creature.script.GetQliphothCounterMax() - creature.qliphothCounter);
				}
			}
		}
		else if ((bool)target.GetComponent<ChildCreatureUnit>())
		{
			ChildCreatureModel childCreature = target.GetComponent<ChildCreatureUnit>().Model;
			// Child creatures are inverted whether or not they have escaped, but only when their
			// script accepts damage and they are still alive.
			bool childCanTakeDamage = childCreature.script.CanTakeDamage(null, null);
			if (childCanTakeDamage && !(childCreature.hp <= 0f))
			{
				childCreature.hp = childCreature.maxHp - childCreature.hp;
				if (childCreature.hp <= 0f)
				{
					childCreature.Suppressed();
				}
			}
		}
		else if ((bool)target.GetComponent<RabbitUnit>())
		{
			RabbitUnit rabbit = target.GetComponent<RabbitUnit>();
			if (rabbit.model.IsAttackTargetable())
			{
				rabbit.model.hp = rabbit.model.maxHp - rabbit.model.hp;
				rabbit.model.mental = rabbit.model.maxMental - rabbit.model.mental;
				if (rabbit.model.hp <= 0f)
				{
					rabbit.OnDie();
				}
				else if (rabbit.model.mental <= 0f)
				{
					rabbit.OnDieByMental();
				}
			}
		}
	}
}
