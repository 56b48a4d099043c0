/*
 * Runs an escaped creature's behaviour on each escape tick. First it panics staff it meets for the
 * first time. Then, unless the motion delay timer is running or the creature may not move, it
 * looks for the nearest hostile unit within the recognize range. If that unit is also within
 * attack range, the creature stops, faces it and starts an attack; otherwise it walks toward it.
 * With no target it roams to a random point when idle. Targets come only from the creature's
 * current passage and are filtered by hostility, horizontal distance and, optionally, facing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class CensoredCreatureBase : CreatureBase
{
    protected const float _motionDelayMax = 1f;
    protected const float _motionDelayMin = 0.5f;

    protected const int _agentLevelCondition = 4;

    /// <summary>
    /// Each read draws a fresh random value between 0.5 and 1, so two reads rarely match.
    /// </summary>
    protected static float motionDelay
    {
        get
        {
            return Random.Range(_motionDelayMin, _motionDelayMax);
        }
    }

    /// <summary>
    /// While started, UniqueEscape only stops movement and advances this timer, skipping all
    /// targeting.
    /// </summary>
    protected Timer motionDelayTimer = new Timer();

    /// <summary>
    /// All three ranges are compared against GetDistance, which is already divided by the
    /// creature's scale.
    /// </summary>
    protected float recognizeRange = 30f;
    protected float attackRange = 3f;
    protected float attackDmgRange = 3.5f;


    protected virtual void MakeMovement()
    {
        var roamingPoint = MapGraph.instance.GetCreatureRoamingPoint();
        this.model.MoveToNode(roamingPoint);
    }

    protected virtual void StopMovement()
    {
        this.movable.StopMoving();
    }

    /// <summary>
    /// Keeps the target with the smallest distance, or returns null when none qualify; the
    /// comparison is strict, so on a tie the earlier target wins. Units at 10000 or farther are
    /// never chosen.
    /// </summary>
    protected UnitModel GetNearest(float range, bool needDir = true)
    {
        List<UnitModel> targets = GetTargets(range, needDir);

        UnitModel ret = null;
        var localMin = 10000f;

        foreach (var target in targets)
        {
            var dist = GetDistance(target);
            if (dist < localMin)
            {
                ret = target;
                localMin = dist;
            }
        }

        return ret;
    }

    protected List<UnitModel> GetTargets(float range, bool needDir = true)
    {
        var units = new List<UnitModel>();
        // Without a current passage there are no candidates, so callers see an empty list and
        // GetNearest returns null.
        if (currentPassage == null) return units;
        // Only units entered in this creature's own passage are considered.
        var mov = currentPassage.GetEnteredTargets(this.movable);
        foreach (var target in mov)
        {
            var unit = target.GetUnit();

            if (!IsHostile(target)) continue;

            if (!IsInRange(unit, range)) continue;

            if (needDir)
            {
                if (!IsInView(unit)) continue;
            }

            units.Add(unit);
        }

        return units;
    }

    protected bool IsInRange(UnitModel target, float range)
    {
        float dist = GetDistance(target);
        // The check is inclusive: a distance exactly equal to the range counts as in range.
        if (range >= dist)
            return true;
        return false;
    }

    protected bool IsInView(UnitModel target)
    {
        // Only x positions matter. Facing LEFT, a target further right is out of view, and the
        // reverse when facing RIGHT. Equal x, or any other direction, counts as in view.
        var posX = movable.GetCurrentViewPosition().x;
        var targetPosX = target.GetCurrentViewPosition().x;
        if (model.GetDirection() == UnitDirection.LEFT)
        {
            if (posX < targetPosX)
            {
                return false;
            }
        }
        else if (model.GetDirection() == UnitDirection.RIGHT)
        {
            if (posX > targetPosX)
            {
                return false;
            }
        }
        return true;
    }

    protected float GetDistance(UnitModel target)
    {
        var scale = movable.currentScale;

        var posX = movable.GetCurrentViewPosition().x;
        var targetPosX = target.GetCurrentViewPosition().x;
        var dist = Math.Abs(posX - targetPosX);

        // For example, an x gap of 6 at scale 2 gives 3, which just meets attackRange.
        return (dist) / scale;
    }

    protected bool IsHostile(MovableObjectNode mov)
    {
        UnitModel unit = mov.GetUnit();

        // Rejects null units, units at 0 hp or less, creatures driven by this same base class, and
        // units that are not attack-targetable.
        if (unit == null) return false;
        var panicedWorker = unit as CreatureModel;
        if (unit.hp <= 0) return false;

        if (panicedWorker != null)
        {
            if (panicedWorker.script is CensoredCreatureBase) return false;
        }

        if (!unit.IsAttackTargetable()) return false;

        return true;
    }

    protected UnitDirection GetTargetDirection(UnitModel target)
    {
        var ret = this.model.GetDirection();

        if (!IsInView(target))
        {
            // An out-of-view target is always behind, so flipping between LEFT and RIGHT turns the
            // creature toward it.
            ret = (this.model.GetDirection() == UnitDirection.LEFT) ? UnitDirection.RIGHT : UnitDirection.LEFT;
        }

        return ret;
    }

    protected virtual bool IsMovable()
    {
        return true;
    }

    protected virtual void AttackStart()
    {
    }

    public override void UniqueEscape()
    {
        base.UniqueEscape();
        if (this.model.hp <= 0)
        {
            return;
        }
        // Runs before the timer and movable checks, so staff are panicked even while the creature
        // stands still.
        CheckNear();

        if (motionDelayTimer.started)
        {
            StopMovement();
            motionDelayTimer.RunTimer();
            return;
        }

        if (!IsMovable())
        {
            StopMovement();
            return;
        }

        {
            // Both searches pass needDir false, so targets behind the creature are found too.
            // Facing is corrected only when attacking.
            var target = GetNearest(recognizeRange, false);
            if (target != null)
            {
                var attackTarget = GetNearest(attackRange, false);
                if (attackTarget != null)
                {
                    StopMovement();
                    this.movable.SetDirection(GetTargetDirection(attackTarget));
                    AttackStart();
                }
                else
                {
                    this.model.MoveToMovable(target.GetMovableNode());
                }
            }
            else
            {
                // Roaming starts only when idle and not in an elevator, so a new point is not
                // chosen on every tick.
                if (!this.movable.IsMoving() && !this.movable.InElevator())
                {
                    MakeMovement();
                }
            }
        }
    }

    protected void CheckNear()
    {
        var passage = movable.GetPassage();
        if (passage != null)
        {
            try
            {
                foreach (var target in passage.GetEnteredTargets())
                {
                    var unit = target.GetUnit();
                    if (unit == model) // self
                        continue;
                    // mov is worker ?
                    if (unit is WorkerModel)
                    {
                        var encounteredWorker = (WorkerModel) unit;
                        if (encounteredWorker.IsDead())
                            continue;
                        // Recording workers in model.encounteredWorker means each worker is
                        // handled only once per creature.
                        if (model.encounteredWorker.Contains(encounteredWorker))
                            continue;
                        var firstEncountered = false;
                        if (encounteredWorker is AgentModel)
                        {
                            var agent = encounteredWorker as AgentModel;
                            if (agent != null)
                            {
                                // Inactive agents are skipped without being recorded, so they are
                                // checked again on later ticks.
                                if (!agent.activated)
                                    continue;
                                // level low
                                if (agent.level <= _agentLevelCondition && !agent.HasUnitBuf(UnitBufType.DEATH_ANGEL_BETRAYER))
                                {
                                    // Agents at level 4 or below without the DEATH_ANGEL_BETRAYER
                                    // buf lose all mental and panic. Stronger agents only get the
                                    // encounter calls below.
                                    agent.mental = 0;
                                    // Marks that InitialEncounteredCreature was already called, so
                                    // the call below is not repeated.
                                    firstEncountered = true;
                                    agent.InitialEncounteredCreature(model);
                                    agent.Panic();
                                }
                            }
                        }
                        else if (encounteredWorker is OfficerModel)
                        {
                            var officer = encounteredWorker as OfficerModel;
                            // Officers panic regardless of level.
                            officer.mental = 0;
                            officer.Panic();
                        }

                        model.encounteredWorker.Add(encounteredWorker);
                        if (!firstEncountered)
                        {
                            encounteredWorker.InitialEncounteredCreature(model);
                        }
                        // EncounterCreature is skipped for workers whose returnPanic is set.
                        if (!encounteredWorker.returnPanic)
                        {
                            encounteredWorker.EncounterCreature(model);
                        }

                    }
                }
            }
            catch (InvalidOperationException e)
            {
                // The exception, such as when an enumerated collection changes mid-loop, ends this
                // tick's scan and is only logged. Workers not yet reached are handled on a later
                // call.
                Debug.Log(e);
            }
        }
    }
}
