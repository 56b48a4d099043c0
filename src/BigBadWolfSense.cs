/*
 * Keeps a list of the colliders currently inside a circle trigger and turns them into attackable
 * units on request. Trigger enter and exit add and remove colliders only while the sense is
 * enabled. SetActive switches both that flag and the GameObject, and OnDisable empties the list so
 * a re-enabled sense starts fresh. GetEnteredUnit maps each stored collider through ExtractUnit.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CircleCollider2D))]
public class BigBadWolfSense : MonoBehaviour
{
    public enum UnitType
    {
        AGENT,
        OFFICER,
        CREATURE,
        CHILDCREATURE,
        NONE
    }
    /// <summary>
    /// Pairs a unit with its category; type stays NONE unless the constructor sets it.
    /// </summary>
    public class SensoredUnit
    {
        public UnitModel unit;
        public UnitType type = UnitType.NONE;

        public SensoredUnit(UnitModel unit, UnitType type)
        {
            this.unit = unit;
            this.type = type;
        }
    }

    public BigBadWolfAnim script;

    bool _enabled = true;

    public List<Collider2D> entered = new List<Collider2D>();

    /// <summary>
    /// Looks the collider up on each access; RequireComponent keeps one on the object.
    /// </summary>
    public CircleCollider2D Collider
    {
        get
        {
            return gameObject.GetComponent<CircleCollider2D>();
        }
    }

    void Start()
    {
        
    }

    public void SetRadius(float radius)
    {
        Collider.radius = radius;
    }

    public float GetRadius()
    {
        return Collider.radius;
    }

    public void SetActive(bool state)
    {
        _enabled = state;

        gameObject.SetActive (state);
    }

    private void OnDisable()
    {
        entered.Clear();
    }



    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!_enabled) return;
        // Ignoring repeats keeps each collider listed once, so a single exit removes it fully.
        if (entered.Contains(collision))
        {
            return;
        }
        entered.Add(collision);
    }

    public void OnTriggerExit2D(Collider2D collision)
    {
        if (!_enabled) return;
        entered.Remove(collision);
    }

    /// <summary>
    /// Returns units in the order their colliders entered, adding a unit only once even when
    /// several of its colliders are inside.
    /// </summary>
    public List<UnitModel> GetEnteredUnit(params UnitType[] types)
    {
        List<UnitModel> unitlist = new List<UnitModel>();

        foreach (Collider2D collider in entered)
        {
            UnitModel list = ExtractUnit(collider);

            if (unitlist.Contains(list))
            {
                continue;
            }

            unitlist.Add(list);
        }

        return unitlist;
    }

    /// <summary>
    /// Checks the component types in the order officer, agent, creature, child creature, rabbit,
    /// and the first one present decides. Officers, agents and child creatures must be alive and
    /// attack-targetable. Creatures are refused while suppressed or returning from suppression, and
    /// rabbits need only be targetable. Any exception is swallowed, and the unit assigned so far is
    /// returned, or null if none was assigned.
    /// </summary>
    public UnitModel ExtractUnit(Collider2D collision)
    {
        UnitModel unit = null;              
        try
        {
            UnitMouseEventTarget atkUnit = collision.GetComponent<UnitMouseEventTarget>();
            if (atkUnit == null)
                return null;

            MonoBehaviour mono = atkUnit.target;
            if (mono == null)
                return null;

            //DEV BP
            if (mono.GetComponent<OfficerUnit>() != null)
            {
                OfficerModel officer = mono.GetComponent<OfficerUnit>().model;
                if (officer.IsDead())
                {
                    return null;
                }
                if (!officer.IsAttackTargetable())
                {
                    return null;
                }
                unit = officer;
            }
            //DEV BP
            else if (mono.GetComponent<AgentUnit>() != null)
            {
                AgentModel agent = mono.GetComponent<AgentUnit>().model;
                if (agent.IsDead())
                {
                    return null;
                }
                if (!agent.IsAttackTargetable())
                {
                    return null;
                }
                unit = agent;
            }
            else if (mono.GetComponent<CreatureUnit>() != null)
            {
                var model = mono.GetComponent<CreatureUnit>().model;

                if (model.state == CreatureState.SUPPRESSED ||
                    model.state == CreatureState.SUPPRESSED_RETURN)
                {
                    return null;
                }

                unit = model;
            }
            else if (mono.GetComponent<ChildCreatureUnit>() != null)
            {
                var model = mono.GetComponent<ChildCreatureUnit>().Model;

                if (model.hp <= 0)
                {
                    return null;
                }
                if (!model.IsAttackTargetable())
                {
                    return null;
                }
                unit = model;
            }
            else if (mono.GetComponent<RabbitUnit>() != null)
            {
                var model = mono.GetComponent<RabbitUnit>().model;

                if (model.IsAttackTargetable())
                {
                    unit = model;
                }
            }
        }
        catch (System.Exception)
        {
        }
        return unit;
    }
}
