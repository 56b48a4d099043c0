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
			if (model.IsDead() || model.invincible)
			{
				return;
			}
			// With maxHp 100, a full-health officer drops to 0 and dies, while one at 30 rises to
			// 70. Death is checked before panic, so a unit with both values at zero dies.
			model.hp = model.maxHp - model.hp;
			model.mental = model.maxMental - model.mental;
			if (model.hp <= 0f)
			{
				model.OnDie();
			}
			else if (model.mental <= 0f)
			{
				model.Panic();
			}
		}
		else if ((bool)target.GetComponent<AgentUnit>())
		{
			AgentModel model2 = target.GetComponent<AgentUnit>().model;
			// Agents whose current skill targets a Shelter creature are skipped.
			if (model2.IsDead() || (model2.currentSkill != null && model2.currentSkill.targetCreature.script is Shelter))
			{
				return;
			}
			if (model2.invincible)
			{
				return;
			}
			model2.hp = model2.maxHp - model2.hp;
			model2.mental = model2.maxMental - model2.mental;
			if (model2.hp <= 0f)
			{
				model2.OnDie();
			}
			else if (model2.mental <= 0f && !model2.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER))
			{
				model2.Panic();
			}
		}
		else if ((bool)target.GetComponent<CreatureUnit>())
		{
			CreatureModel model3 = target.GetComponent<CreatureUnit>().model;
			if (!(model3.script is BinahCoreScript) && !(model3.script is GeburahCoreScript) && !(model3.script is WhiteNightSpace.DeathAngel) && !(model3.script is BlackSwan) && !(model3.script is BossBird))
			{
				if (model3.IsEscaped())
				{
					bool flag = model3.script.CanTakeDamage(null, null);
					if (flag && !(model3.hp <= 0f))
					{
						model3.hp = model3.maxHp - model3.hp;
						if (model3.hp <= 0f)
						{
							model3.Suppressed();
						}
					}
				}
				else if (model3.qliphothCounter > 0)
				{
					// With a maximum of 3, a counter of 3 becomes 0 and a counter of 1 becomes 2;
					// a counter already at 0 is left as it is.
					model3.SetQliphothCounter(model3.script.GetQliphothCounterMax() - model3.qliphothCounter);
				}
			}
		}
		else if ((bool)target.GetComponent<ChildCreatureUnit>())
		{
			ChildCreatureModel model4 = target.GetComponent<ChildCreatureUnit>().Model;
			// Child creatures are inverted whether or not they have escaped, but only when their
			// script accepts damage and they are still alive.
			bool flag2 = model4.script.CanTakeDamage(null, null);
			if (flag2 && !(model4.hp <= 0f))
			{
				model4.hp = model4.maxHp - model4.hp;
				if (model4.hp <= 0f)
				{
					model4.Suppressed();
				}
			}
		}
		else if ((bool)target.GetComponent<RabbitUnit>())
		{
			RabbitUnit component2 = target.GetComponent<RabbitUnit>();
			if (component2.model.IsAttackTargetable())
			{
				component2.model.hp = component2.model.maxHp - component2.model.hp;
				component2.model.mental = component2.model.maxMental - component2.model.mental;
				if (component2.model.hp <= 0f)
				{
					component2.OnDie();
				}
				else if (component2.model.mental <= 0f)
				{
					component2.OnDieByMental();
				}
			}
		}
	}
}
