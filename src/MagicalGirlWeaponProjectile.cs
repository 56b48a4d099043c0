/*
 * A shot of a weapon: it flies along x at a fixed speed until it passes target.x, and strikes each
 * unit its owner fights that it touches, once, with damage. Its child colliders report contacts
 * through CollisionCheck.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each fixed step, FixedUpdate moves the shot by speed times dir times the step along x. It
/// destroys the shot once its x has passed target.x in the way it travels: with dir -1 and target.x
/// 2, the shot dies at x 1.9. CollisionCheck turns a collider into a unit through its
/// UnitMouseEventTarget view and GetUnit, which tries the agent, officer, creature, child creature
/// and rabbit components in that order. The first match wins. The _done list lets a unit that is
/// touched again take no further damage from this shot.
/// </summary>
public class MagicalGirlWeaponProjectile : MonoBehaviour
{
    private const float _speed = 5f;

    public UnitModel owner;
    public DamageInfo damage;
    public Vector3 target;
    public float dir = 1f;

    private List<UnitModel> _done = new List<UnitModel>();

    private void FixedUpdate()
    {
        transform.Translate(_speed * dir * Time.fixedDeltaTime, 0f, 0f);
        if ((dir > 0f && transform.position.x > target.x) || (dir < 0f && transform.position.x < target.x))
        {
            Destroy(gameObject);
        }
    }

    public void CollisionCheck(Collider2D collision)
    {
        UnitMouseEventTarget eventTarget = collision.GetComponent<UnitMouseEventTarget>();
        if (eventTarget == null || eventTarget.target == null || owner == null || damage == null)
        {
            return;
        }
        UnitModel unit = GetUnit(eventTarget.target);
        if (unit == null || _done.Contains(unit) || !unit.IsAttackTargetable() || !owner.IsHostile(unit))
        {
            return;
        }
        _done.Add(unit);
        unit.TakeDamage(owner, damage.Copy());
    }

    private static UnitModel GetUnit(MonoBehaviour view)
    {
        if (view.GetComponent<AgentUnit>() != null)
        {
            return view.GetComponent<AgentUnit>().model;
        }
        if (view.GetComponent<OfficerUnit>() != null)
        {
            return view.GetComponent<OfficerUnit>().model;
        }
        if (view.GetComponent<CreatureUnit>() != null)
        {
            return view.GetComponent<CreatureUnit>().model;
        }
        if (view.GetComponent<ChildCreatureUnit>() != null)
        {
            return view.GetComponent<ChildCreatureUnit>().Model;
        }
        if (view.GetComponent<RabbitUnit>() != null)
        {
            return view.GetComponent<RabbitUnit>().model;
        }
        return null;
    }
}
