/*
 * Damages and slows units that touch a cloud, hitting each unit again no sooner than every
 * _damageDelay seconds. Trigger events arrive through CheckCollision, which filters by unit kind
 * and state as the laser scripts do. GiveDamage then adds a FixerWhiteCloudDebuf, stores a
 * DamageUnit countdown in list and applies CloudDamage with the owning creature as source.
 * FixedUpdate counts each entry down and removes it once expired, after which the next contact
 * with that unit deals damage again.
 */
using System.Collections.Generic;
using UnityEngine;

public class FixerWhiteCloudScript : MonoBehaviour
{
    public FixerWhite script { get; set; }
    public CreatureModel Model { get { return script.model; } }

    /// <summary>
    /// Seconds before a unit can be hit again. With 1.0, a unit standing in the cloud takes damage
    /// about once a second.
    /// </summary>
    public float _damageDelay = 1.0f;

    private List<DamageUnit> list = new List<DamageUnit>();

    DamageInfo dmg { get { return FixerWhite.CloudDamage; } }

    void Awake()
    {
        list = new List<DamageUnit>();
    }

    public void CheckCollision(Collider2D collision)
    {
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

        DamageUnit damageUnit;
        damageUnit = new DamageUnit
        {
            unit = unit,
            remain = _damageDelay
        };

        // The slow is applied only on damaging hits. With the default 1.0 delay and a 0.5 second
        // buff, a unit standing in the cloud is slowed for roughly half of each second.
        AttackDamageBuf(unit);
        list.Add(damageUnit);
        unit.TakeDamage(Model, dmg);
    }

    bool CheckDamageTarget(UnitModel unit)
    {
        bool check = false;
        foreach (DamageUnit dunit in list)
        {
            if(dunit.unit == unit)
            {
                check = true;
                break;
            }
        }

        return check;
    }

    void AttackDamageBuf(UnitModel target)
    {
        target.AddUnitBuf(new FixerWhiteCloudDebuf());
    }

    void FixedUpdate()
    {
        // Inside FixedUpdate, Unity's Time.deltaTime returns the fixed timestep, so each step
        // subtracts that amount.
        float deltaTime = Time.deltaTime;
        // Expired entries are collected first and removed after the loop, because removing from
        // list while enumerating it would throw.
        List<DamageUnit> rems = new List<DamageUnit>();
        foreach (DamageUnit unit in list)
        {
            unit.remain -= deltaTime;
            if (unit.expired)
            {
                rems.Add(unit);
            }
        }

        foreach (DamageUnit rem in rems)
        {
            list.Remove(rem);
        }
    }

    class DamageUnit
    {
        public UnitModel unit;
        public float remain = 1f;
        /// <summary>
        /// True at zero or below, so an entry starting at 1.0 with a 0.02 step expires at roughly
        /// the 50th step.
        /// </summary>
        public bool expired { get { return remain <= 0; } }
    }
}
