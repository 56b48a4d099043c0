/*
 * Breaks out when its counter runs out and wanders the corridors. A worker in reach is struck
 * (white damage, on the animation's damage moment AttackDamage); every skillCoolTime it instead
 * opens its coffin and lets out a swarm (StartShooting): a ButterflyEffect that hangs in the
 * corridor in front of it and eats at the minds of the workers in it for a while. AttackEnd ends
 * either attack.
 */
using System.Collections.Generic;
using UnityEngine;

public class Butterfly : CreatureBase
{
    private const float attackRange = 2f;
    private const float attackDmgMin = 4f;
    private const float attackDmgMax = 6f;
    private const float skillCoolTime = 15f;

    private ButterflyAnim animScript;
    private bool attacking;
    private Timer skillCoolTimer = new Timer();
    /// <summary>
    /// The swarms still alive; OnFixedUpdate ticks them and drops them when their time is over.
    /// </summary>
    private List<ButterflyEffect> swarms = new List<ButterflyEffect>();

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript = unit.animTarget as ButterflyAnim;
        if (animScript != null)
        {
            animScript.SetScript(this);
        }
    }

    /// <summary>
    /// Removes every swarm and clears the animator flags; stage start, stage release and return all
    /// call it, so no swarm outlives its stage.
    /// </summary>
    public override void ParamInit()
    {
        base.ParamInit();
        attacking = false;
        skillCoolTimer.StopTimer();
        foreach (ButterflyEffect swarm in swarms)
        {
            swarm.Remove();
        }
        swarms.Clear();
        SetAnim("Attack", false);
        SetAnim("Skill", false);
        SetAnim("Move", false);
        SetAnim("Dead", false);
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
        // No break-out scene here: the creature is loose as soon as the counter runs out.
        Escape();
    }

    public override void Escape()
    {
        model.Escape();
        // Starting the cooldown on escape means the swarm is not the first attack.
        skillCoolTimer.StartTimer(skillCoolTime);
        Roam();
    }

    public override float GetRadius()
    {
        return attackRange;
    }

    public override void OnFixedUpdate(CreatureModel creature)
    {
        base.OnFixedUpdate(creature);
        // Walks backwards so that RemoveAt does not skip the swarm after one that is removed; it
        // runs outside UniqueEscape, so swarms keep working while the creature attacks or after it
        // stops.
        for (int i = swarms.Count - 1; i >= 0; i--)
        {
            swarms[i].OnFixedUpdate();
            if (swarms[i].IsOver())
            {
                swarms[i].Remove();
                swarms.RemoveAt(i);
            }
        }
    }

    public override void UniqueEscape()
    {
        base.UniqueEscape();
        // The cooldown runs before the attacking check, so it keeps counting during an attack.
        skillCoolTimer.RunTimer();
        if (attacking)
        {
            return;
        }
        List<WorkerModel> near = model.CheckNearWorkerEncounting();
        if (near.Count > 0)
        {
            model.ClearCommand();
            movable.StopMoving();
            // Move is switched off so the run animation does not play during the attack.
            SetAnim("Move", false);
            movable.SetDirection(near[0].GetCurrentViewPosition().x < movable.GetCurrentViewPosition().x ? UnitDirection.LEFT : UnitDirection.RIGHT);
            attacking = true;
            // The swarm is chosen only when the cooldown timer reports not started; otherwise a
            // plain strike is made, and after a swarm the timer starts again for 15 seconds.
            if (!skillCoolTimer.started)
            {
                skillCoolTimer.StartTimer(skillCoolTime);
                if (animScript != null)
                {
                    animScript.StartSkill();
                }
                else
                {
                    StartShooting();
                    AttackEnd();
                }
            }
            else if (animScript != null)
            {
                animScript.StartAttack();
            }
            else
            {
                AttackDamage();
                AttackEnd();
            }
        }
        else if (!movable.IsMoving())
        {
            Roam();
        }
    }

    private void Roam()
    {
        model.MoveToNode(MapGraph.instance.GetCreatureRoamingPoint());
        SetAnim("Move", true);
    }

    /// <summary>
    /// The strike lands on the workers in reach in front of it.
    /// </summary>
    public void AttackDamage()
    {
        UnitDirection dir = movable.GetDirection();
        float x = movable.GetCurrentViewPosition().x;
        foreach (WorkerModel worker in model.GetNearWorkerEncounted())
        {
            float dx = worker.GetCurrentViewPosition().x - x;
            // Skips workers behind it, and a worker at the same x is struck whichever way it
            // faces. For example, facing right at x 10, a worker at 12 is struck and one at 8 is
            // skipped.
            if (dx != 0f && (dx > 0f) != (dir == UnitDirection.RIGHT))
            {
                continue;
            }
            Hit(this, worker, new DamageInfo(RwbpType.W, attackDmgMin, attackDmgMax));
        }
    }

    private static void Hit(Butterfly script, WorkerModel worker, DamageInfo info)
    {
        // The special death scene is set before the damage so that a killing blow plays it, and it
        // is reset when the worker lives so that a later death from something else plays normally.
        worker.SetSpecialDeadScene(WorkerSpine.AnimatorName.ButterflyAgentDead);
        worker.TakeDamage(script.model, info);
        DamageParticleEffect.Invoker(worker, info.type, script.model);
        if (!worker.IsDead())
        {
            worker.ResetSpecialDeadScene();
        }
    }

    /// <summary>
    /// The swarm leaves the coffin into the corridor in front.
    /// </summary>
    public void StartShooting()
    {
        // Outside a corridor no swarm is made, though the cooldown has already restarted.
        if (currentPassage != null)
        {
            swarms.Add(new ButterflyEffect(this));
        }
    }

    public void AttackEnd()
    {
        attacking = false;
        SetAnim("Attack", false);
        // Both flags are cleared because the same call ends the strike and the swarm.
        SetAnim("Skill", false);
    }

    public override void OnSuppressed()
    {
        // Swarms are not removed here; they run out in OnFixedUpdate or go in ParamInit.
        base.OnSuppressed();
        attacking = false;
        SetAnim("Move", false);
        if (animScript != null)
        {
            animScript.PlayDeadMotion();
        }
    }

    public override void OnReturn()
    {
        base.OnReturn();
        ParamInit();
    }

    private void SetAnim(string name, bool value)
    {
        if (animScript != null && animScript.animator != null)
        {
            animScript.animator.SetBool(name, value);
        }
    }

    /// <summary>
    /// A swarm hanging in a corridor for lifeTime seconds: a unit on the map that no one targets,
    /// which each second eats at the minds of the workers within its reach on its side of the
    /// creature.
    /// </summary>
    public class ButterflyEffect : UnitModel
    {
        private const float lifeTime = 8f;
        private const float tickTime = 1f;
        private const float reach = 8f;
        private const float swarmDmgMin = 2f;
        private const float swarmDmgMax = 4f;

        private Butterfly script;
        /// <summary>
        /// Facing and x are taken once, at creation, so the swarm stays put and keeps its side as
        /// the creature moves on.
        /// </summary>
        private UnitDirection direction;
        private float originX;
        private float elapsed;
        private Timer tickTimer = new Timer();

        public ButterflyEffect(Butterfly script)
        {
            this.script = script;
            direction = script.movable.GetDirection();
            originX = script.movable.GetCurrentViewPosition().x;
            movableNode = new MovableObjectNode(this);
            // Its own node is placed at the creature's, so its passage is the corridor the
            // creature was in when it let the swarm out.
            movableNode.Assign(script.movable);
            movableNode.SetActive(true);
            tickTimer.StartTimer(tickTime);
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
            if (!tickTimer.RunTimer())
            {
                return;
            }
            tickTimer.StartTimer(tickTime);
            PassageObjectModel passage = movableNode.GetPassage();
            if (passage == null)
            {
                return;
            }
            foreach (MovableObjectNode node in passage.GetEnteredTargets(movableNode))
            {
                WorkerModel worker = node.GetUnit() as WorkerModel;
                if (worker == null || worker.IsDead())
                {
                    continue;
                }
                float dx = worker.GetCurrentViewPosition().x - originX;
                // For example, with originX 20 and facing left, a worker at 14 (dx −6) is hit, one
                // at 29 (dx 9) is beyond reach, and one at 24 is on the wrong side.
                if (Mathf.Abs(dx) > reach || (dx != 0f && (dx > 0f) != (direction == UnitDirection.RIGHT)))
                {
                    continue;
                }
                Hit(script, worker, new DamageInfo(RwbpType.W, swarmDmgMin, swarmDmgMax));
            }
        }

        public void Remove()
        {
            // Takes the swarm off the map; the owner calls this when it ends and from ParamInit.
            movableNode.SetActive(false);
        }
    }
}
