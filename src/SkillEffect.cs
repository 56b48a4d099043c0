/*
 * Runs a beam that heals staff and damages other units while they overlap its collider. The
 * collider component forwards every trigger callback to CollisionCheck, which filters units and
 * hands them to CheckUnit. CheckUnit gives each unit a half-second cool-down record and skips
 * units that still have one. FixedUpdate counts the records down and drops expired ones, so those
 * units can be hit again. A separate timer is refreshed by damage, or by healing a wounded worker;
 * when it runs out, the owner's ShootingEnd is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class MagicalGirlSkillEffect_Hero : MonoBehaviour
{
    private const float _damageDelay = 0.5f;
    private const float _checkTime = 2;
    private const float _checkWoundedWorkerRatio = 0.9f;


    public MagicalGirl script { get; set; }    

    private CreatureModel Model
    {
        get { return script.model; }
    }

    /// <summary>
    /// 마지막으로 타겟한게 사라지고 2초동안 없으면 끝낸다
    /// </summary>
    private float checkTimer = _checkTime;

    public void CollisionCheck(Collider2D collision)
    {
        var mouse = collision.GetComponent<UnitMouseEventTarget>();
        if (mouse == null) return;
        var unit = mouse.target;
        if (unit == null) return;

        if (unit.GetComponent<OfficerUnit>() != null)
        {
            var model = unit.GetComponent<OfficerUnit>().model;
            if (model.IsDead()) return;
            CheckUnit(model);
        }
        else if(unit.GetComponent<AgentUnit>() != null)
        {
            var model = unit.GetComponent<AgentUnit>().model;
            if (model.IsDead()) return;
            CheckUnit(model);
        }
        else if(unit.GetComponent<CreatureUnit>() != null)
        {
            var model = unit.GetComponent<CreatureUnit>().model;
            if (model.script is MagicalGirl) return;
            if (model.hp <= 0) return;
            CheckUnit(model);
        }
        else if(unit.GetComponent<ChildCreatureUnit>() != null)
        {
            var model = unit.GetComponent<ChildCreatureUnit>().Model;
            if (model.hp <= 0) return;
            CheckUnit(model);
        }
        else if(unit.GetComponent<RabbitUnit>() != null)
        {
            var model = unit.GetComponent<RabbitUnit>().model;

            if (model.IsAttackTargetable())
            {
                CheckUnit(model);
            }
        }
    }

    

    /// <summary>
    /// Cool-down record for one unit; CheckUnit ignores the unit while remain is above zero.
    /// </summary>
    private class DoneUnit
    {
        public UnitModel unit;
        public float remain = _damageDelay;
        public bool expired => remain <= 0;
    }

    List<DoneUnit> list = new List<DoneUnit>();

    /// <summary>
    /// Searches by reference; true means the unit was handled less than half a second ago.
    /// </summary>
    private bool CheckTarget(UnitModel unit)
    {
        bool trigger = false;
        foreach(var l in list)
        {
            if(l.unit == unit)
            {
                trigger = true;
                break;
            }
        }
        return trigger;
    }

    /// <summary>
    /// The record is added before the effect is applied, so the same unit reported again in one
    /// step is skipped. A unit that stays in the beam for 2 s is hit about 4 times.
    /// </summary>
    private void CheckUnit(UnitModel unit)
    {
        if (CheckTarget(unit)) return;
        DoneUnit done = new DoneUnit();
        done.unit = unit;
        done.remain = _damageDelay;
        list.Add(done);

        if(unit is WorkerModel)
        {
            WorkerModel w = unit as WorkerModel;
            float hp = script.GetLaserHealHp_Hero();
            float mp = script.GetLaserHealMP_Hero();

            // Ratios are taken before healing. At 80 of 100 hp the ratio is 0.8, which is at or
            // under 0.9, so the timer is refreshed. A worker at full hp and 95 of 100 mental is
            // still healed but does not refresh the timer.
            var hpratio = w.hp / w.maxHp;
            var mpratio = w.mental / w.maxMental;
            
            if(hpratio <= _checkWoundedWorkerRatio || mpratio <= _checkWoundedWorkerRatio)
            {
                RefreshCheckTimer();
            }

            w.RecoverHP(hp);            
            w.RecoverMental(mp);
        }
        else
        {
            MakeDamage(unit);            
        }
        
    }

    private void RefreshCheckTimer()
    {
        checkTimer = 2;
    }

    private void MakeDamage(UnitModel unit)
    {
        DamageInfo dmg = script.GetLaserDamage_Hero();
        // Any damage keeps the beam alive for another full period.
        RefreshCheckTimer();
        unit.TakeDamage(Model, dmg);
        script.MakeDamageEffect(unit.GetCurrentViewPosition());
        DamageParticleEffect.Invoker(unit, dmg.type, Model);
        if (unit.hp <= 0 && unit is CreatureModel)
        {
            List<UnitModel> list = new List<UnitModel>();
            list.Add(unit);
            script.SuppressSpeech(list);
        }
    }

    private void Awake()
    {
        RefreshCheckTimer();
    }

    private void FixedUpdate()
    {
        float dt = Time.deltaTime;
        // Expired records are collected first and removed afterwards, because removing from list
        // while a foreach walks it throws.
        List<DoneUnit> temp_list = new List<DoneUnit>();
        foreach (var l in list)
        {
            l.remain -= dt;
            if (l.expired) temp_list.Add(l);
        }

        foreach(var l in temp_list)
        {
            list.Remove(l);
        }

        checkTimer -= dt;
        if (checkTimer <= 0)
        {
            NoEnemy();
        }       

    }

    private void NoEnemy()
    {
        script.ShootingEnd();
    }

    public void Disable()
    {
        UnityEngine.Object.Destroy(this.gameObject);
    }

}

/// <summary>
/// Forwards all three trigger callbacks. A unit is checked on entering, on every physics step it
/// stays inside, and on leaving. The root's per-unit cool-down decides how often that turns into a
/// hit.
/// </summary>
class MagicalGirlSkillEffectCollider_Hero : MonoBehaviour
{
    public MagicalGirlSkillEffect_Hero root;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        root.CollisionCheck(collision);
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        root.CollisionCheck(collision);
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        root.CollisionCheck(collision);
    }
}
