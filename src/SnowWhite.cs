/*
 * Breaks out when its counter runs out, then teleports from corridor to corridor: at each stop it
 * takes root (the rooted dress) and grows a bed of vines (VineArea) that strikes every worker
 * inside it with black damage each second, until it pulls up its roots and moves on. Beaten, the
 * vines wither and the creature goes back to its room.
 */
using System.Collections.Generic;
using UnityEngine;

public class SnowWhite : CreatureBase
{
    private const float rootTime = 20f;
    private const float vineRange = 5f;
    private const float vineTick = 1f;
    private const float vineDmgMin = 3f;
    private const float vineDmgMax = 5f;

    private SnowWhiteAnim animScript;
    private VineArea vine;
    private Timer rootTimer = new Timer();

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript = unit.animTarget as SnowWhiteAnim;
    }

    public override void ParamInit()
    {
        base.ParamInit();
        rootTimer.StopTimer();
        RemoveVine();
        if (animScript != null)
        {
            animScript.ChangeDressToDefault();
        }
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        ParamInit();
    }

    public override void OnStageRelease()
    {
        base.OnStageRelease();
        ParamInit();
    }

    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);
        if (model.GetFeelingState() == CreatureFeelingState.BAD)
        {
            model.SubQliphothCounter();
        }
    }

    public override void ActivateQliphothCounter()
    {
        base.ActivateQliphothCounter();
        Escape();
    }

    public override void Escape()
    {
        model.Escape();
        TeleportAndRoot();
    }

    public override void UniqueEscape()
    {
        base.UniqueEscape();
        if (vine != null)
        {
            vine.OnFixedUpdate();
        }
        if (rootTimer.RunTimer())
        {
            TeleportAndRoot();
        }
    }

    /// <summary>
    /// Moves to a random corridor and takes root there with a new bed of vines.
    /// </summary>
    private void TeleportAndRoot()
    {
        RemoveVine();
        MapNode node = MapGraph.instance.GetCreatureRoamingPoint();
        if (node != null)
        {
            model.SetCurrentNode(node);
        }
        if (animScript != null)
        {
            if (animScript.teleportEffect != null)
            {
                animScript.teleportEffect.SetTrigger("Teleport");
            }
            animScript.ChangeDressToRooted();
        }
        vine = new VineArea(this);
        rootTimer.StartTimer(rootTime);
    }

    private void RemoveVine()
    {
        if (vine != null)
        {
            vine.Remove();
            vine = null;
        }
    }

    public override void OnSuppressed()
    {
        base.OnSuppressed();
        rootTimer.StopTimer();
        RemoveVine();
        if (animScript != null)
        {
            animScript.animator.gameObject.SetActive(false);
        }
    }

    public override void OnReturn()
    {
        base.OnReturn();
        ParamInit();
        if (animScript != null)
        {
            animScript.OnReturned();
        }
    }

    /// <summary>
    /// The bed of vines around the rooted creature: a unit on the map that no one targets, which
    /// strikes the workers within its range each second.
    /// </summary>
    public class VineArea : UnitModel
    {
        private SnowWhite script;
        private Timer tickTimer = new Timer();

        public VineArea(SnowWhite script)
        {
            this.script = script;
            movableNode = new MovableObjectNode(this);
            movableNode.Assign(script.movable);
            movableNode.SetActive(true);
            tickTimer.StartTimer(vineTick);
        }

        public override bool IsAttackTargetable()
        {
            return false;
        }

        public override void OnFixedUpdate()
        {
            if (!tickTimer.RunTimer())
            {
                return;
            }
            tickTimer.StartTimer(vineTick);
            PassageObjectModel passage = movableNode.GetPassage();
            if (passage == null)
            {
                return;
            }
            foreach (MovableObjectNode node in passage.GetEnteredTargets(movableNode))
            {
                WorkerModel worker = node.GetUnit() as WorkerModel;
                if (worker == null || worker.IsDead() || MovableObjectNode.GetDistance(movableNode, node) > vineRange)
                {
                    continue;
                }
                worker.TakeDamage(script.model, new DamageInfo(RwbpType.B, vineDmgMin, vineDmgMax));
                if (script.animScript != null && script.animScript.attackEffectPrefab != null)
                {
                    GameObject effect = Object.Instantiate(script.animScript.attackEffectPrefab);
                    effect.transform.position = worker.GetCurrentViewPosition();
                }
            }
        }

        public void Remove()
        {
            movableNode.SetActive(false);
        }
    }
}
