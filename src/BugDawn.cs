/*
 * A bug of the dawn of the bug ordeal. It crawls its corridor eating the workers in front of it,
 * digs in at the end (OnEndDigIn) and digs out in another department (OnEndDigOut). Born of a dusk
 * bug (BornFrom) it hops out beside its mother first. The animation tells it when each action ends.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bug that crawls its corridor biting workers, then burrows and resurfaces in another corridor,
/// with the inherited _phase deciding what it may do. OnStageStart and BornFrom set Teleporting and
/// play an emerge clip, and OnEndDigOut switches to Moving. In Moving, OnFixedUpdate either bites
/// the workers near it, entering Attack until OnEndAttack, or takes up to three steps before
/// digging in. OnEndDigIn relocates the bug and starts the dig-out. Each "end" method is meant to
/// be called by the animation, and without an anim script it is called at once.
/// </summary>
public class BugDawn : BugOrdealCreature
{
    public enum AnimationState
    {
        MOVE,
        DIG_IN,
        DIG_OUT,
        DEAD,
        ATTACK,
        MADE_BY_SECOND
    }

    private const float attackRange = 1.5f;
    private const float walkDist = 4f;
    private static DamageInfo biteDamage = new DamageInfo(RwbpType.R, 3, 5);

    private BugDawnAnim animScript;
    /// <summary>
    /// Counts steps taken since the bug last surfaced. It is reset on digging in, so one corridor
    /// visit covers at most three steps of walkDist, 12 units, fewer if blocked.
    /// </summary>
    private int walks;

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript = unit.animTarget as BugDawnAnim;
        if (animScript != null)
        {
            animScript.SetScript(this);
        }
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        _phase = BugPhase.Teleporting;
        if (animScript != null)
        {
            animScript.SetAnimation(AnimationState.DIG_OUT);
        }
        else
        {
            OnEndDigOut();
        }
    }

    /// <summary>
    /// Hops out of a dusk bug, beside it, facing dir.
    /// </summary>
    public void BornFrom(MovableObjectNode mother, UnitDirection dir)
    {
        movable.Assign(mother);
        movable.SetDirection(dir);
        _phase = BugPhase.Teleporting;
        if (animScript != null)
        {
            animScript.SetAnimation(AnimationState.MADE_BY_SECOND);
        }
        else
        {
            OnEndDigOut();
        }
    }

    public override bool OnAfterSuppressed()
    {
        OnDie();
        return false;
    }

    public override bool CanTakeDamage(UnitModel attacker, DamageInfo dmg)
    {
        // While the bug is under ground (ReadyToTeleport) it can neither be damaged nor targeted.
        // In other phases the base rules decide.
        return base.CanTakeDamage(attacker, dmg) && _phase != BugPhase.ReadyToTeleport;
    }

    public override bool IsAttackTargetable()
    {
        return base.IsAttackTargetable() && _phase != BugPhase.ReadyToTeleport;
    }

    public override float GetRadius()
    {
        return attackRange;
    }

    public override void OnFixedUpdate(CreatureModel creature)
    {
        base.OnFixedUpdate(creature);
        // Attack, Teleporting and ReadyToTeleport all wait for their end callback before the bug
        // acts again. A bug at zero hp does nothing.
        if (model.hp <= 0f || _phase != BugPhase.Moving)
        {
            return;
        }
        List<WorkerModel> prey = model.GetNearWorkerEncounted();
        if (prey.Count > 0)
        {
            _phase = BugPhase.Attack;
            movable.StopMoving();
            // The bug faces the first worker in the list only, while Bite below strikes every
            // nearby worker, whichever side they stand on.
            movable.SetDirection(prey[0].GetCurrentViewPosition().x < movable.GetCurrentViewPosition().x ? UnitDirection.LEFT : UnitDirection.RIGHT);
            if (animScript != null)
            {
                animScript.SetAnimation(AnimationState.ATTACK);
            }
            // The damage lands as the attack starts, not on an animation event. With no anim
            // script the attack also ends in the same tick.
            Bite(prey);
            if (animScript == null)
            {
                OnEndAttack();
            }
            return;
        }
        if (movable.IsMoving())
        {
            return;
        }
        UnitDirection dir = movable.GetDirection();
        // Each idle tick while Moving starts one step. For example, after three steps to the
        // right, the fourth idle tick digs in, as does any tick on which it can no longer move
        // that way.
        if (walks < 3 && movable.CanMoveBy(dir))
        {
            walks++;
            movable.MoveBy(dir, walkDist);
            return;
        }
        walks = 0;
        _phase = BugPhase.Teleporting;
        if (animScript != null)
        {
            animScript.SetAnimation(AnimationState.DIG_IN);
        }
        else
        {
            OnEndDigIn();
        }
    }

    private void Bite(List<WorkerModel> prey)
    {
        foreach (WorkerModel worker in prey)
        {
            worker.TakeDamage(model, biteDamage.Copy());
            DamageParticleEffect.Invoker(worker, biteDamage.type, model);
        }
    }

    public void OnEndAttack()
    {
        if (_phase == BugPhase.Attack)
        {
            _phase = BugPhase.Moving;
        }
    }

    /// <summary>
    /// Under the ground: it comes out somewhere in another corridor of an open department.
    /// </summary>
    public void OnEndDigIn()
    {
        _phase = BugPhase.ReadyToTeleport;
        List<PassageObjectModel> candidates = new List<PassageObjectModel>();
        foreach (Sefira sefira in PlayerModel.instance.GetOpenedAreaList())
        {
            foreach (PassageObjectModel passage in sefira.passageList)
            {
                // The candidates leave out the bug's own corridor and any corridor that is
                // inactive, isolated or has no nodes. With no candidate the bug stays put but
                // still digs out.
                if (passage != currentPassage && passage.isActivate && !passage.IsIsolate() && passage.GetNodeList().Length > 0)
                {
                    candidates.Add(passage);
                }
            }
        }
        if (candidates.Count > 0)
        {
            MapNode[] nodes = candidates[Random.Range(0, candidates.Count)].GetNodeList();
            model.SetCurrentNode(nodes[Random.Range(0, nodes.Length)]);
            // The new facing is a coin flip.
            movable.SetDirection(Random.value < 0.5f ? UnitDirection.LEFT : UnitDirection.RIGHT);
        }
        if (animScript != null)
        {
            animScript.SetAnimation(AnimationState.DIG_OUT);
        }
        else
        {
            OnEndDigOut();
        }
    }

    public void OnEndDigOut()
    {
        _phase = BugPhase.Moving;
    }

    /// <summary>
    /// Whether the camera is close enough for its sounds to be heard.
    /// </summary>
    public bool CanRangeInCamera()
    {
        if (Camera.main == null)
        {
            return false;
        }
        Vector3 camera = Camera.main.transform.position;
        Vector3 pos = movable.GetCurrentViewPosition();
        float dx = camera.x - pos.x;
        float dy = camera.y - pos.y;
        // soundDistDobule is compared against the squared distance in x and y, ignoring z.
        return dx * dx + dy * dy <= StandingItemScriptBase.soundDistDobule;
    }
}
