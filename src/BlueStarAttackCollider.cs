/*
 * Damages whatever enters a box trigger while the linked BlueStar creature is in its escape state.
 * OnTriggerEnter2D drops the event when no script is linked or the model is not escaped.
 * CheckCollision then resolves the collider to a unit and passes each valid target to
 * GiveGlobalDamage on the BlueStar script.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class BlueStarAttackCollider : MonoBehaviour
{
    public BlueStar _script;


    /// <summary>
    /// Only the enter event is handled, so a unit is checked once per entry rather than every frame
    /// it stays inside.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (_script == null) return;

        if (!_script.model.IsEscapedOnlyEscape())
        {
            return;
        }

        CheckCollision(collision);
    }

    /// <summary>
    /// Officers and agents must be alive and attack-targetable. Creatures need positive hp, must be
    /// targetable and must not run a BlueStar script, so this collider never hits a BlueStar. Child
    /// creatures need positive hp and must be targetable, and rabbits need only be targetable. Only
    /// the first matching component type is handled, and any exception ends the check silently.
    /// </summary>
    public void CheckCollision(Collider2D collision)
    {
        try
        {
            UnitMouseEventTarget atkUnit = collision.GetComponent<UnitMouseEventTarget>();
            if (atkUnit == null)
                return;

            MonoBehaviour unit = atkUnit.target;
            if (unit == null)
                return;

            //DEV BP
            if (unit.GetComponent<OfficerUnit>() != null)
            {
                OfficerModel officer = unit.GetComponent<OfficerUnit>().model;
                if (officer.IsDead())
                {
                    return;
                }
                if (!officer.IsAttackTargetable())
                {
                    return;
                }
                _script.GiveGlobalDamage(officer);
            }
            //DEV BP
            else if (unit.GetComponent<AgentUnit>() != null)
            {
                AgentModel agent = unit.GetComponent<AgentUnit>().model;
                if (agent.IsDead())
                {
                    return;
                }
                if (!agent.IsAttackTargetable())
                {
                    return;
                }
                _script.GiveGlobalDamage(agent);
            }
            else if (unit.GetComponent<CreatureUnit>() != null)
            {
                CreatureModel model = unit.GetComponent<CreatureUnit>().model;
                if (model.hp <= 0)
                {
                    return;
                }
                else if (model.script is BlueStar)
                {
                    return;
                }
                if (!model.IsAttackTargetable())
                {
                    return;
                }
                _script.GiveGlobalDamage(model);
            }
            else if (unit.GetComponent<ChildCreatureUnit>() != null)
            {
                ChildCreatureModel model = unit.GetComponent<ChildCreatureUnit>().Model;
                if (model.hp <= 0)
                {
                    return;
                }
                if (!model.IsAttackTargetable())
                {
                    return;
                }
                _script.GiveGlobalDamage(model);
            }
            else if (unit.GetComponent<RabbitUnit>() != null)
            {
                var target = unit.GetComponent<RabbitUnit>().model;
                if (target.IsAttackTargetable())
                {
                    _script.GiveGlobalDamage(target);
                }
            }
        }
        catch (System.Exception)
        {

        }

    }
}
