/*
 * Has an agent hunt down a panicking or uncontrolled worker, or an escaped creature, and attack it
 * with its weapon until the target is subdued. OnInit readies the weapon, and OnDestroy puts it
 * away and reports the suppression as over to the agent, so the two bracket the command. Each
 * Execute first checks whether the target is dead, back under control or no longer attackable,
 * recording a success for agents. Otherwise it hands off to MoveOrAttack.
 */
using System;
using UnityEngine;

public class SuppressWorkerCommand : WorkerCommand
{
    private float randomRange;
    /// <summary>
    /// Seconds until MoveOrAttack may re-path toward the target again, even while the agent is
    /// still moving.
    /// </summary>
    private float movingRemainingCoolTime = 0.0f;
    UnitModel target;


    public SuppressWorkerCommand(UnitModel target)
    {
        this.target = target;
    }

    public override void OnInit(WorkerModel agent)
    {
        base.OnInit(agent);
        var unit = AgentLayer.currentLayer.GetAgent(agent.instanceId);

        agent.PrepareWeapon();
    }

    public override void OnStart()
    {
        base.OnStart();

        
    }

    

    public override void Execute()
    {
        base.Execute();
        if (movingRemainingCoolTime > 0)
        {
            movingRemainingCoolTime -= Time.deltaTime;
        }
        var myMovable = actor.GetMovableNode();
        if (target is WorkerModel)
        {
            WorkerModel worker = (WorkerModel)target;
            if (worker.IsDead())
            {
                SuccessSuppress();
                Finish();
                return;
            }
            else if (worker is AgentModel)
            {
                // An agent counts as subdued once it leaves the CANNOT_CONTROLL state and is not
                // panicking; the same rule applies to officers below.
                if (((AgentModel)worker).GetState() != AgentAIState.CANNOT_CONTROLL && !worker.IsPanic())
                {
                    SuccessSuppress();
                    Finish();
                    return;
                }
            }
            else if (((OfficerModel)worker).GetState() != OfficerAIState.CANNOT_CONTROLL && !worker.IsPanic())
            {
                SuccessSuppress();
                Finish();
                return;
            }
        }
        else if (target is CreatureModel)
        {
            CreatureModel creature = (CreatureModel)target;
            if (creature == null || creature.GetMovableNode() == null)
            {
                Finish();
                return;
            }
            if (!creature.script.IsAttackTargetable())
            {
                SuccessSuppress();
                myMovable.StopMoving();
                Finish();
                return;
            }
            // A creature with no passage cannot be reached, so the suppressor halts and waits.
            if (creature.GetMovableNode().GetPassage() == null)
            {
                myMovable.StopMoving();
                return;
            }
        }
        
        MoveOrAttack();
    }

    public override void OnStop()
    {
        base.OnStop();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        actor.CancelWeapon();
        ((AgentModel)actor).FinishSuppress();
    }

    void StartReload()
    {
        
    }

    public void GiveDamage()
    {
        // Spawns the gun hit effect at the target's current view position; no damage is applied
        // here.
        GameObject gun = Prefab.LoadPrefab("Effect/HitEffectGun");
        gun.transform.localPosition = target.GetCurrentViewPosition();
    }

    /// <summary>
    /// Tests the direction away from the target: an actor to the right of the target checks RIGHT,
    /// otherwise LEFT.
    /// </summary>
    bool CanRetreat()
    {
        var myMovable = actor.GetMovableNode();
        if (myMovable.GetCurrentViewPosition().x > target.GetMovableNode().GetCurrentViewPosition().x)
        {
            return myMovable.CanMoveBy(UnitDirection.RIGHT);
        }
        else
        {
            return myMovable.CanMoveBy(UnitDirection.LEFT);
        }

    }

    /// <summary>
    /// Steps one unit away from the target, using the same side rule as CanRetreat.
    /// </summary>
    void Retreat()
    {
        var myMovable = actor.GetMovableNode();
        if (myMovable.GetCurrentViewPosition().x > target.GetMovableNode().GetCurrentViewPosition().x)
        {
            myMovable.MoveBy(UnitDirection.RIGHT, 1);
        }
        else
        {
            myMovable.MoveBy(UnitDirection.LEFT, 1);
        }
    }

    void SuccessSuppress()
    {
        if(actor is AgentModel)
        {
            (actor as AgentModel).history.SuccessCreatureSuppress();
        }
    }

    /// <summary>
    /// Waits out an ongoing attack, attacks when the target is in weapon range, and otherwise walks
    /// toward it.
    /// </summary>
    void MoveOrAttack()
    {
        if (actor.IsAttackState())
        {
            return;
        }

        var myMovable = actor.GetMovableNode();
        if (actor.InWeaponRange(target))
        {
            myMovable.StopMoving();
            actor.Attack(target);

        }
        else
        {
            if (!myMovable.IsMoving() || movingRemainingCoolTime <= 0)
            {
                // Drawing a fresh 2 to 4 second delay each time staggers re-pathing toward a
                // moving target.
                movingRemainingCoolTime = UnityEngine.Random.Range(2.0f, 4.0f);
                myMovable.MoveToMovableNode(target.GetMovableNode(), false);
            }
            
        }
    }


    
}
