/*
 * Shared base for fixer-type creatures. It stores the ordeal, risk and name given by SetOrdeal and
 * reports deaths back to that ordeal. Targeting works in the creature's current passage only:
 * GetTargets filters the units entered there through IsHostile, IsInRange and optionally IsInView.
 * GetNearest then picks the closest unit by horizontal, scale-adjusted distance.
 */
using UnityEngine;
using System.Collections.Generic;

public class FixerCreature : CreatureBase
{
    protected FixerOrdeal _ordealScript;
    protected RiskLevel _risk;
    /// <summary>
    /// Default returned by GetOrdealName until SetOrdeal replaces it.
    /// </summary>
    protected string _name = "fixer_black";

    public FixerCreature() : base()
    {

    }

    public virtual string GetOrdealName()
    {
        return _name;
    }

    public virtual void SetOrdeal(FixerOrdeal ordealScript, RiskLevel risk, string name)
    {
        _ordealScript = ordealScript;
        _risk = risk;
        _name = name;
    }

    /// <summary>
    /// Requires SetOrdeal to have run first, since it calls through _ordealScript.
    /// </summary>
    public virtual void OnDie()
    {
        _ordealScript.OnDie(model as OrdealCreatureModel);
    }

    public RiskLevel Risk
    {
        get
        {
            return _risk;
        }
    }

    protected virtual UnitModel GetNearest(float range, bool isSign = true)
    {
        List<UnitModel> list = GetTargets(range, isSign);
        UnitModel result = null;
        // Units at 10000 or more are never chosen; on equal distances the first unit in the list
        // wins.
        float distMin = 10000f;

        foreach (UnitModel target in list)
        {
            float dist = GetDistance(target);
            if (dist < distMin)
            {
                result = target;
                distMin = dist;
            }
        }
        return result;
    }

    protected virtual List<UnitModel> GetTargets(float range, bool isSign = true)
    {
        List<UnitModel> list = new List<UnitModel>();
        if (currentPassage == null)
        {
            return list;
        }
        foreach (MovableObjectNode mov in currentPassage.GetEnteredTargets(movable))
        {
            UnitModel unit = mov.GetUnit();
            if (!IsHostile(mov))
            {
                continue;
            }
            if (!IsInRange(unit, range))
            {
                continue;
            }
            // With isSign false, units behind the creature also count, so callers can target both
            // sides.
            if (isSign && !IsInView(unit))
            {
                continue;
            }
            list.Add(unit);
        }
        return list;
    }

    protected virtual bool IsInRange(UnitModel target, float range)
    {
        float dist = GetDistance(target);
        // The bound is inclusive: with range 3 and distance 3, the unit counts as in range.
        if (range >= dist)
        {
            return true;
        }
        return false;
    }

    protected virtual bool IsInView(UnitModel target)
    {
        float xOrigin = movable.GetCurrentViewPosition().x;
        float xTarget = target.GetCurrentViewPosition().x;
        // Facing LEFT, a target with a larger x is behind; facing RIGHT, one with a smaller x is.
        // Equal x, or any other direction, counts as in view.
        if (model.GetDirection() == UnitDirection.LEFT)
        {
            if (xOrigin < xTarget)
            {
                return false;
            }
        }
        else if (model.GetDirection() == UnitDirection.RIGHT)
        {
            if (xOrigin > xTarget)
            {
                return false;
            }
        }
        return true;
    }

    protected virtual float GetDistance(UnitModel target)
    {
        float scale = movable.currentScale;
        float xOrigin = movable.GetCurrentViewPosition().x;
        float xTarget = target.GetCurrentViewPosition().x;

        // Only the x axis is compared, divided by the creature's current scale; for example an x
        // gap of 6 at scale 2 gives 3, just inside the attack range of 3.
        float dist = System.Math.Abs(xOrigin - xTarget);
        return dist / scale;
    }

    protected virtual bool IsHostile(MovableObjectNode mov)
    {
        UnitModel unit = mov.GetUnit();
        CreatureModel creature = unit as CreatureModel;
        if (unit.hp <= 0f)
        {
            return false;
        }
        if (!unit.IsAttackTargetable())
        {
            return false;
        }
        // Excludes other fixer creatures, so fixers never target each other, along with dead and
        // untargetable units.
        if (creature != null && creature.script is FixerCreature)
        {
            return false;
        }
        return true;
    }

    protected virtual UnitDirection GetTargetDirection(UnitModel target)
    {
        UnitDirection dir = model.GetDirection();
        // Keeps the current facing when the target is in front; otherwise flips between LEFT and
        // RIGHT, and any other direction becomes LEFT.
        if (!IsInView(target))
        {
            dir = (dir == UnitDirection.LEFT) ? UnitDirection.RIGHT : UnitDirection.LEFT;
        }
        return dir;
    }
}
