/*
 * The friend a YoungPrince makes of a worker: a child creature, loose from the moment it is made,
 * that walks the facility and attacks the workers it meets. Its plain blow (attack type 0) lands
 * on the animation's damage moment (OnAttackDamageTimeCalled); every smashCoolTime it smashes the
 * ground instead (attack type 1, OnSmashDamageTimeCalled), striking all around it and leaving a
 * cloud of spores (Spore) that infects the workers who pass through it with the prince's spores.
 */
using System.Collections.Generic;
using UnityEngine;

public class YoungPrinceFriend : CreatureBase
{
    private const float attackRange = 2f;
    private const float smashRange = 4f;
    private const float smashCoolTime = 12f;
    private static DamageInfo attackDamage = new DamageInfo(RwbpType.B, 4, 6);
    private static DamageInfo smashDamage = new DamageInfo(RwbpType.B, 6, 9);

    private YoungPrinceFriendAnim animScript;
    private WorkerModel attackTarget;
    private bool attacking;
    private Timer smashCoolTimer = new Timer();
    private List<Spore> spores = new List<Spore>();

    /// <summary>
    /// The prince whose friend this is.
    /// </summary>
    public YoungPrince Prince
    {
        get
        {
            ChildCreatureModel child = model as ChildCreatureModel;
            return child == null ? null : child.parent.script as YoungPrince;
        }
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript = unit.animTarget as YoungPrinceFriendAnim;
        if (animScript != null)
        {
            animScript.SetScript(this);
        }
    }

    public override void OnInit()
    {
        base.OnInit();
        smashCoolTimer.StartTimer(smashCoolTime);
    }

    public override float GetRadius()
    {
        return attackRange;
    }

    public override void OnFixedUpdate(CreatureModel creature)
    {
        base.OnFixedUpdate(creature);
        for (int i = spores.Count - 1; i >= 0; i--)
        {
            spores[i].OnFixedUpdate();
            if (spores[i].IsOver())
            {
                spores[i].Remove();
                spores.RemoveAt(i);
            }
        }
    }

    public override void UniqueEscape()
    {
        base.UniqueEscape();
        smashCoolTimer.RunTimer();
        if (attacking)
        {
            return;
        }
        List<WorkerModel> near = model.CheckNearWorkerEncounting();
        if (near.Count > 0)
        {
            attackTarget = near[0];
            model.ClearCommand();
            movable.StopMoving();
            if (animScript != null)
            {
                animScript.OnStop();
            }
            movable.SetDirection(attackTarget.GetCurrentViewPosition().x < movable.GetCurrentViewPosition().x ? UnitDirection.LEFT : UnitDirection.RIGHT);
            attacking = true;
            bool smash = !smashCoolTimer.started;
            if (smash)
            {
                smashCoolTimer.StartTimer(smashCoolTime);
            }
            if (animScript != null)
            {
                animScript.OnAttackStart(smash ? 1 : 0);
            }
            else
            {
                if (smash)
                {
                    OnSmashDamageTimeCalled();
                }
                else
                {
                    OnAttackDamageTimeCalled();
                }
                OnAttackEnd();
            }
        }
        else if (!movable.IsMoving())
        {
            model.MoveToNode(MapGraph.instance.GetCreatureRoamingPoint());
            if (animScript != null)
            {
                animScript.OnMove();
            }
        }
    }

    public void OnAttackDamageTimeCalled()
    {
        if (attackTarget == null || attackTarget.IsDead())
        {
            return;
        }
        if (MovableObjectNode.GetDistance(movable, attackTarget.GetMovableNode()) <= attackRange)
        {
            Hit(attackTarget, attackDamage);
        }
    }

    /// <summary>
    /// The smash strikes every worker around and leaves a cloud of spores where it fell.
    /// </summary>
    public void OnSmashDamageTimeCalled()
    {
        PassageObjectModel passage = currentPassage;
        if (passage == null)
        {
            return;
        }
        foreach (MovableObjectNode node in passage.GetEnteredTargets(movable))
        {
            WorkerModel worker = node.GetUnit() as WorkerModel;
            if (worker != null && !worker.IsDead() && MovableObjectNode.GetDistance(movable, node) <= smashRange)
            {
                Hit(worker, smashDamage);
            }
        }
        if (Prince != null)
        {
            spores.Add(new Spore(this));
        }
    }

    private void Hit(WorkerModel worker, DamageInfo damage)
    {
        worker.SetSpecialDeadScene(WorkerSpine.AnimatorName.YoungPrinceAgentDead);
        worker.TakeDamage(model, damage.Copy());
        DamageParticleEffect.Invoker(worker, damage.type, model);
        if (!worker.IsDead())
        {
            worker.ResetSpecialDeadScene();
        }
    }

    public void OnAttackEnd()
    {
        attacking = false;
        attackTarget = null;
    }

    public override void OnSuppressed()
    {
        base.OnSuppressed();
        attacking = false;
        attackTarget = null;
    }

    /// <summary>
    /// The friend leaves the map: its spores go with it.
    /// </summary>
    public override void OnReturn()
    {
        base.OnReturn();
        RemoveSpores();
    }

    public override void OnStageRelease()
    {
        base.OnStageRelease();
        RemoveSpores();
    }

    private void RemoveSpores()
    {
        foreach (Spore spore in spores)
        {
            spore.Remove();
        }
        spores.Clear();
    }

    /// <summary>
    /// A cloud of spores left by a smash: a unit on the map that no one targets, which gives the
    /// prince's spores (YoungPrinceSporeBuf) to the workers within its reach while it lasts.
    /// </summary>
    public class Spore : UnitModel
    {
        private const float lifeTime = 10f;
        private const float reach = 3f;

        private YoungPrince prince;
        private float elapsed;

        public Spore(YoungPrinceFriend friend)
        {
            prince = friend.Prince;
            movableNode = new MovableObjectNode(this);
            movableNode.Assign(friend.movable);
            movableNode.SetActive(true);
        }

        public override bool IsAttackTargetable()
        {
            return false;
        }

        public bool IsOver()
        {
            return elapsed >= lifeTime;
        }

        public override void OnFixedUpdate()
        {
            elapsed += Time.deltaTime;
            PassageObjectModel passage = movableNode.GetPassage();
            if (passage == null)
            {
                return;
            }
            foreach (MovableObjectNode node in passage.GetEnteredTargets(movableNode))
            {
                WorkerModel worker = node.GetUnit() as WorkerModel;
                if (worker != null && !worker.IsDead() && !worker.HasUnitBuf(UnitBufType.YOUNGPRINCE_SPORE) && MovableObjectNode.GetDistance(movableNode, node) <= reach)
                {
                    worker.AddUnitBuf(new YoungPrinceSporeBuf(prince));
                }
            }
        }

        public void Remove()
        {
            movableNode.SetActive(false);
        }
    }
}
