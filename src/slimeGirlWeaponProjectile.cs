/*
 * Moves a weapon projectile along x at a fixed speed until it passes target.x, and tests each unit
 * it touches only once. Child colliders call CollisionCheck, which maps the touched object to a
 * living unit model and hands it to CheckUnit. The weapon's CheckHit then decides whether that hit
 * ends the projectile.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlimeGirlWeaponProjectile : MonoBehaviour
{
    public SlimeGirlWeapon script { get; set; }

    private const float _effectSpeed = 5;
    public Transform _effect;

    public Vector3 target;
    public float dir;

    List<UnitModel> done = new List<UnitModel>();

    private void FixedUpdate() {
        // dir sets the direction and scale of travel in local x: a dir of 1 moves 5 units per
        // second.
        _effect.Translate(_effectSpeed * dir * Time.fixedDeltaTime, 0, 0);
        if(dir > 0) {
            var pos = _effect.position;
            if (pos.x > target.x) {
            Destroy();
        }
        } else {
            if (_effect.position.x < target.x) {
                Destroy();
            }
        }
    }

    public bool isEnabled;
    private void Awake() {
        // done records units already tested, so a unit reported on enter, stay and exit is checked
        // only once.
        done = new List<UnitModel>();
    }
    public void CollisionCheck(Collider2D collision) {
        // isEnabled starts false, so contacts are ignored until another component sets it. Destroy
        // clears it again for contacts that arrive before removal.
        if(!isEnabled) return;

        UnitMouseEventTarget target = collision.GetComponent<UnitMouseEventTarget>();
        if (target == null) return;

        MonoBehaviour parent = target.target;
        if (parent == null) return;

        if(parent.GetComponent<OfficerUnit>() != null) {
            OfficerModel officer = parent.GetComponent<OfficerUnit>().model;
            if (officer.IsDead()) return;
            CheckUnit(officer);
        } else if(parent.GetComponent<AgentUnit>() != null) {
            AgentModel agent = parent.GetComponent<AgentUnit>().model;
            if (agent.IsDead()) return;
            CheckUnit(agent);
        }
            else if (parent.GetComponent<CreatureUnit>() != null) {
                CreatureModel creature = parent.GetComponent<CreatureUnit>().model;
                if (creature.hp <= 0) return;
                CheckUnit(creature);
            }
            else if (parent.GetComponent<ChildCreatureUnit>() != null) {
            ChildCreatureModel creature = parent.GetComponent<ChildCreatureUnit>().Model;
            if (creature.hp <= 0) return;
            CheckUnit(creature);
        } else if (parent.GetComponent<RabbitUnit>() != null) {
            RabbitModel rabbit = parent.GetComponent<RabbitUnit>().model;
            // Rabbits are filtered by whether they can be attack targets, not by hit points.
            if (rabbit.IsAttackTargetable()) {
                CheckUnit(rabbit);
            }
        }
    }

    private void CheckUnit(UnitModel unit) {
        if (done.Contains(unit)) return;
        done.Add(unit);

        var result = script.CheckHit(unit);
        if (result) {
            Destroy();
        }
    }

    public void Destroy()
    {
        isEnabled = false;
        Destroy(gameObject);
    }
}
