/*
 * Deals FixerRed's laser damage to units that touch the laser while it is switched on, at most
 * once per unit. FixerRedLaserCollider children forward their trigger events to CheckCollision,
 * and SetActive decides whether contacts count. GiveDamage records the unit in damaged and applies
 * LaserDamage with the owning creature as source. The damaged list is reset only in Awake, so a
 * unit hit once stays immune for the life of this object, even across SetActive cycles.
 */
using System.Collections.Generic;
using UnityEngine;

public class FixerRedLaser : MonoBehaviour
{
    public FixerRed script { get; set; }
    /// <summary>
    /// Reads script.model on each use, so script must be assigned before any damage is dealt.
    /// </summary>
    public CreatureModel Model { get { return script.model; } }

    bool isActive = false;
    List<UnitModel> damaged = new List<UnitModel>();
    DamageInfo dmg { get { return FixerRed.LaserDamage; } }

    void Awake()
    {
        damaged = new List<UnitModel>();
        isActive = false;
    }

    public void SetActive(bool isActive)
    {
        this.isActive = isActive;
    }

    public void CheckCollision(Collider2D collision)
    {
        // Contacts while inactive are dropped, not queued, so a unit standing in the beam when it
        // turns on is hit by a later Stay event.
        if (isActive == false)
            return;


        UnitMouseEventTarget mouseEvent = collision.GetComponent<UnitMouseEventTarget>();
        if (mouseEvent == null) return;

        MonoBehaviour obj = mouseEvent.target;
        if (obj == null) return;

        if (obj.GetComponent<OfficerUnit>() != null) 
        {
            OfficerModel model = obj.GetComponent<OfficerUnit>().model;
            if (model.IsDead()) return;
            if (!model.IsAttackTargetable()) return;

            GiveDamage(model);
        }

        else if (obj.GetComponent<AgentUnit>() != null) 
        {
            AgentModel model = obj.GetComponent<AgentUnit>().model;
            if (model.IsDead()) return;
            if (!model.IsAttackTargetable()) return;
            GiveDamage(model);
        }

        else if (obj.GetComponent<CreatureUnit>() != null) 
        {
            CreatureModel model = obj.GetComponent<CreatureUnit>().model;
            if (model.hp <= 0) return;
            // Creatures running a FixerCreature script are excluded. Unlike the claw strike there
            // is no rabbit branch, so rabbit units are never hit.
            if (model.script is FixerCreature) return;
            if (!model.IsAttackTargetable()) return;

            GiveDamage(model);
        }

        else if (obj.GetComponent<ChildCreatureUnit>() != null) 
        {
            ChildCreatureModel model = obj.GetComponent<ChildCreatureUnit>().Model;
            if (model.hp <= 0) return;
            if (!model.IsAttackTargetable()) return;
            GiveDamage(model);
        }
    }

    void GiveDamage(UnitModel unit)
    {
        if (CheckDamageTarget(unit)) return;

        damaged.Add(unit);
        unit.TakeDamage(Model, dmg);
    }

    bool CheckDamageTarget(UnitModel unit)
    {
        bool check = false;
        foreach(UnitModel m in damaged)
        {
            if(m == unit)
            {
                check = true;
                break;
            }
        }

        return check;
    }
}
