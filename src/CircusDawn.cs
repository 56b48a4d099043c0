/*
 * The dawn clown: unseen, it appears next to a living agent of the opened departments every ten
 * to fifteen seconds (StartTeleport, Teleport, EndTelport). When a hostile is within its reach it
 * plays its trick and, a moment later, explodes (Explosion): every hostile near it is hurt and the
 * clown is gone.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each frame of its escape, UniqueEscape picks one state in turn: after the explosion it does
/// nothing; while the trick timer runs it only waits on it and explodes when it ends; otherwise a
/// hostile within _trickRange starts the trick and halts the clown, and failing that the teleport
/// cooldown runs. The target of a teleport is held in _teleportTarget from StartTeleport until
/// EndTelport, and without an animation script the jump happens at once.
/// </summary>
public class CircusDawn : CircusOrdealCreature
{
    private const float _teleportCoolTimeMin = 10f;
    private const float _teleportCoolTimeMax = 15f;
    private const float _trickRange = 2f;
    private const float _explosionRange = 3f;
    private const float _trickTime = 1.5f;
    private static DamageInfo explosionDmg = new DamageInfo(RwbpType.R, 10, 15);

    private Timer _teleportCoolTimer = new Timer();
    private Timer _trickTimer = new Timer();
    private AgentModel _teleportTarget;
    private bool _exploded;

    public CircusDawnAnim animScript
    {
        get { return Unit == null ? null : Unit.animTarget as CircusDawnAnim; }
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        if (animScript != null)
        {
            animScript.SetScript(this);
        }
    }

    public override void UniqueEscape()
    {
        if (_exploded)
        {
            return;
        }
        // Once started, the trick is never called off: a hostile walking away during these 1.5
        // seconds does not stop the explosion.
        if (_trickTimer.started)
        {
            if (_trickTimer.RunTimer())
            {
                Explosion();
            }
            return;
        }
        if (((OrdealCreatureModel)model).GetNearestHostile(_trickRange) != null)
        {
            _trickTimer.StartTimer(_trickTime);
            movable.StopMoving();
            if (animScript != null)
            {
                animScript.StartTrick();
            }
            return;
        }
        // A new random length, between 10 and 15 seconds, is drawn only when the timer is not
        // running.
        if (!_teleportCoolTimer.started)
        {
            _teleportCoolTimer.StartTimer(Random.Range(_teleportCoolTimeMin, _teleportCoolTimeMax));
        }
        if (_teleportCoolTimer.RunTimer())
        {
            StartTeleport();
        }
    }

    private void StartTeleport()
    {
        List<AgentModel> targets = new List<AgentModel>();
        foreach (Sefira sefira in PlayerModel.instance.GetOpenedAreaList())
        {
            foreach (AgentModel agent in sefira.agentList)
            {
                // Only agents standing on a node can be picked, since Teleport places the clown on
                // that node.
                if (agent.IsAttackTargetable() && agent.GetMovableNode().GetCurrentNode() != null)
                {
                    targets.Add(agent);
                }
            }
        }
        // With no such agent the clown stays where it is.
        if (targets.Count == 0)
        {
            return;
        }
        _teleportTarget = targets[Random.Range(0, targets.Count)];
        if (animScript != null)
        {
            animScript.StartTeleport();
        }
        else
        {
            Teleport();
        }
    }

    /// <summary>
    /// Appears on the node of the agent picked.
    /// </summary>
    public void Teleport()
    {
        // The node is checked again because the agent may have left it while the animation played;
        // in that case the clown stays put, but the target is still cleared.
        if (_teleportTarget != null && _teleportTarget.GetMovableNode().GetCurrentNode() != null)
        {
            model.SetCurrentNode(_teleportTarget.GetMovableNode().GetCurrentNode());
            Sefira sefira = _teleportTarget.GetMovableNode().GetCurrentNode().GetAttachedPassage().GetSefira();
            if (sefira != null)
            {
                model.sefira = sefira;
            }
        }
        EndTelport();
    }

    public void EndTelport()
    {
        _teleportTarget = null;
    }

    /// <summary>
    /// Hurts every hostile of its passage within reach, and the clown is gone.
    /// </summary>
    public void Explosion()
    {
        if (_exploded)
        {
            return;
        }
        _exploded = true;
        if (animScript != null)
        {
            animScript.StopTrick();
        }
        if (currentPassage != null)
        {
            foreach (MovableObjectNode node in currentPassage.GetEnteredTargets(movable))
            {
                UnitModel unit = node.GetUnit();
                // The blast reaches 3, past the trick's 2: a hostile that set it off at 2 and
                // walked 0.9 farther away during the 1.5 seconds is still hit at 2.9.
                if (unit != null && unit.IsAttackTargetable() && model.IsHostile(unit) && MovableObjectNode.GetDistance(movable, node) <= _explosionRange)
                {
                    unit.TakeDamage(model, explosionDmg.Copy());
                }
            }
        }
        model.hp = 0f;
        model.Suppressed();
    }

    public override bool OnAfterSuppressed()
    {
        // Reports the clown to its ordeal as gone.
        OnDie();
        return false;
    }
}
