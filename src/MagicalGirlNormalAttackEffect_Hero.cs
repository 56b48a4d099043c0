/*
 * Moves a projectile along its local x axis on each physics step and removes it once it passes a
 * target x. Hits reported through CollisionCheck resolve to a unit model. Workers are healed in
 * both health and mental, and every other eligible unit takes the hero damage, which also destroys
 * the projectile. The done list keeps any unit from being handled twice by one projectile. script
 * must be set before the first hit.
 */
using System.Collections.Generic;
using UnityEngine;

public class MagicalGirlNormalAttackEffect_Hero : MonoBehaviour
{
    private const float _effectSpeed = 5f;

    public Transform _effect;
    public Vector3 target;
    /// <summary>
    /// The sign chooses both the travel direction and the end test. The size scales speed: with dir
    /// 1 and a 0.02 s step the effect moves 0.1 units.
    /// </summary>
    public float dir;
    public MagicalGirl script { get; set; }

    private CreatureModel Model
    {
        get { return script.model; }
    }

    private DamageInfo dmg
    {
        get
        {
            return MagicalGirl.AttackDamage_Hero;
        }
    }

    private float heal_Hp
    {
        get
        {
            return MagicalGirl.AttackHeal_Hp;
        }
    }

    private float heal_Mp
    {
        get
        {
            return MagicalGirl.AttackHeal_Mp;
        }
    }

    private List<UnitModel> done = new List<UnitModel>();

    private void FixedUpdate()
    {
        _effect.Translate(_effectSpeed * dir * Time.fixedDeltaTime, 0, 0);

        // Moving right, the projectile ends once it is past target.x; moving left, it ends once it
        // is before target.x.
        if (dir > 0)
        {
            if (_effect.position.x > target.x)
            {
                Destroy();
            }
        }
        else
        {
            if (_effect.position.x < target.x)
            {
                Destroy();
            }
        }
    }

    /// <summary>
    /// Each unit type has its own eligibility rule. Staff must not be dead. Creatures need positive
    /// hp and must not be a MagicalGirl. Child creatures need positive hp. Rabbits must be attack
    /// targetable.
    /// </summary>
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
        else if (unit.GetComponent<AgentUnit>() != null)
        {
            var model = unit.GetComponent<AgentUnit>().model;
            if (model.IsDead()) return;
            CheckUnit(model);
        }
        else if (unit.GetComponent<CreatureUnit>() != null)
        {
            var model = unit.GetComponent<CreatureUnit>().model;
            if (model.script is MagicalGirl) return;
            if (model.hp <= 0) return;
            CheckUnit(model);
        }
        else if (unit.GetComponent<ChildCreatureUnit>() != null)
        {
            var model = unit.GetComponent<ChildCreatureUnit>().Model;
            if (model.hp <= 0) return;
            CheckUnit(model);
        }
        else if (unit.GetComponent<RabbitUnit>() != null)
        {
            var model = unit.GetComponent<RabbitUnit>().model;
            if (model.IsAttackTargetable())
            {
                CheckUnit(model);
            }
        }
    }

    private void CheckUnit(UnitModel unit)
    {
        if (done.Contains(unit))
        {
            return;
        }

        // Healing keeps the projectile flying, so one shot can heal several staff but stops at the
        // first unit it damages.
        if (unit is WorkerModel)
        {
            WorkerModel w = unit as WorkerModel;
            w.RecoverHP(heal_Hp);
            w.RecoverMental(heal_Mp);
        }
        else
        {
            MakeDamage(unit);
        }

        done.Add(unit);

    }

    private void MakeDamage(UnitModel unit)
    {
        unit.TakeDamage(Model, dmg);
        script.MakeDamageEffect(unit.GetCurrentViewPosition());
        var particle = DamageParticleEffect.Invoker(unit, dmg.type, Model);
        // A creature left at zero hp or below is passed on its own to SuppressSpeech.
        if (unit.hp <= 0 && unit is CreatureModel)
        {
            List<UnitModel> list = new List<UnitModel>();
            list.Add(unit);
            script.SuppressSpeech(list);
        }
        Destroy();
    }

    private void Destroy()
    {
        UnityEngine.Object.Destroy(this.gameObject);
    }

}
