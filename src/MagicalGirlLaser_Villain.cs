/*
 * Applies the villain laser's hits. Every trigger call from the collider reaches CollisionCheck,
 * and a unit not in the recent-hit list takes damage. A surviving unit gets a debuff and a
 * half-second list entry, so further calls skip it until that entry expires. Each hit heals the
 * owner up to its max hp and restarts a two-second timer that ends the shot when no unit is hit.
 */
using UnityEngine;
using System.Collections.Generic;

public class MagicalGirlLaser_Villain : MonoBehaviour
{
    /// <summary>
    /// Remembers a unit that was just hit; while it stays in the list, trigger calls for that unit
    /// are ignored.
    /// </summary>
    private class DoneUnit
    {
        public UnitModel unit;
        public float remain = 0.5f;

        public bool expired { get { return remain <= 0; } }
    }

	private CreatureModel Model { get { return script.model; } }

    private const float _damageDelay = 0.5f;

	private const float _checkTime = 2.0f;
	/// <summary>
	/// Reset to two seconds on every hit; when it runs out, FixedUpdate ends the shot.
	/// </summary>
	private float checkTimer = 2.0f;

    public MagicalGirl script {
        get;
        set;
    }

	private List<DoneUnit> list = new List<DoneUnit>();

	public void CollisionCheck(Collider2D collision)
	{
		var unitTarget = collision.GetComponent<UnitMouseEventTarget>();
		if (unitTarget == null)
			return;

		var target = unitTarget.target;
		if (target == null)
			return;

		if(target.GetComponent<OfficerUnit>() != null)
		{
			var office = target.GetComponent<OfficerUnit>().model;
			if (office.IsDead())
				return;
            CheckUnit(office);
        }
        else if(target.GetComponent<AgentUnit>() != null)
		{
			var agent = target.GetComponent<AgentUnit>().model;
			if (agent.IsDead())
				return;
            CheckUnit(agent);
        }
        else if (target.GetComponent<CreatureUnit>() != null)
		{
			var creature = target.GetComponent<CreatureUnit>().model;
            // The laser never hits a creature whose script is a MagicalGirl.
            if (creature.script is MagicalGirl)
                return;

			if (creature.hp <= 0)
				return;
            CheckUnit(creature);
        }
        else if(target.GetComponent<ChildCreatureUnit>() != null)
		{
			var child = target.GetComponent<ChildCreatureUnit>().Model;
			if (child.hp <= 0)
				return;
            CheckUnit(child);
        }
        else if(target.GetComponent<RabbitUnit>() != null)
		{
			var rabbit = target.GetComponent<RabbitUnit>().model;
			if (!rabbit.IsAttackTargetable())
				return;
            CheckUnit(rabbit);
        }

	}

    private void CheckUnit(UnitModel unit)
    {
        if (CheckTarget(unit))
            return;
        MakeDamage(unit);
    }

    /// <summary>
    /// Deals the villain damage. Only a unit that survives gets the debuff and a 0.5-second list
    /// entry, so killed units are never listed.
    /// </summary>
    private void MakeDamage(UnitModel unit)
    {
        var dmg = script.GetAttackDamage_Villain();
        var heal = script.GetAttackHeal_Villain();

        checkTimer = _checkTime;
        unit.TakeDamage(Model,dmg);

        if (unit.hp > 0)
        {
            unit.AddUnitBuf(new MagicalGirlLaser_VillainDebuf());
            var data = new DoneUnit();
            data.unit = unit;
            data.remain = _damageDelay;

            list.Add(data);
        }

        script.MakeDamageEffect(unit.GetCurrentViewPosition());
        var effect = DamageParticleEffect.Invoker(unit, dmg.type, Model);

        // Heals the owner unless it is at zero hp, capped at max hp: with hp 90, max 100 and a
        // heal of 20, hp becomes 100.
        if (Model.hp <= 0)
            return;
        var _heal = heal;
        if (Model.hp + _heal > Model.maxHp)
            Model.hp = Model.maxHp;
        else
            Model.hp += _heal;
    }

    private bool CheckTarget(UnitModel unit)
    {
        bool isDone = false;

        foreach(var data in list)
        {
            if(data.unit == unit)
            {
                isDone = true;
                break;
            }
        }
        return isDone;
    }

    /// <summary>
    /// Expired entries are gathered first and removed after the loop, because a List cannot change
    /// while it is being enumerated. A unit standing in the beam is hit at 0, ignored until its
    /// entry expires, then hit again, so about every half second.
    /// </summary>
    void FixedUpdate()
    {
        var deltaTime = Time.deltaTime;
        List<DoneUnit> removeList = new List<DoneUnit>();

        foreach(var data in list)
        {
            data.remain -= deltaTime;
            if (data.expired)
                removeList.Add(data);
        }

		// checkTimer is not reset here, so once it runs out ShootingEnd is called on every fixed
		// step until a hit resets it.
		checkTimer -= deltaTime;
		if( checkTimer <= 0 )
			NoEnemy();

        foreach(var data in removeList)
        {
            list.Remove(data);
        }
    }

    void Awake()
    {
        list = new List<DoneUnit>();
		checkTimer = _checkTime;
    }

	void NoEnemy()
	{
        script.ShootingEnd();
    }

	public void Disable()
	{
        Destroy(gameObject);
	}
}
