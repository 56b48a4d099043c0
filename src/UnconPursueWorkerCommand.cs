/*
 * Makes an out-of-control worker pursue a unit and attack it within weapon range. OnInit registers
 * the target with the worker's uncon action, either as the machine's attack target or as the red
 * shoes pursuit flag. OnDestroy undoes both, so the two always come as a pair. Execute ends when
 * the target is no longer attackable; otherwise MoveOrAttack chases and attacks. GiveDamage deals
 * the hit, and on a kill OnKillTarget lets the uncon action decide what follows.
 */
using UnityEngine;

public class UnconPursueWorkerCommand : WorkerCommand,WorkerAttackCommand
{
    UnitModel target;
    WorkerModel workerActor;
    public float elapsedTime;
    float range = 2.0f;

    public UnconPursueWorkerCommand(UnitModel target)
    {
        this.target = target;
    }
    public override void OnInit(WorkerModel agent)
    {
        base.OnInit(agent);
        workerActor = agent;
        // The machine needs the target both in its own field and in its skill's attack list.
        if(workerActor.unconAction is Uncontrollable_Machine)
        {
            (workerActor.unconAction as Uncontrollable_Machine).target = target;
            (workerActor.unconAction as Uncontrollable_Machine).GetMachineSkill().AddAttackTarget(target);
            
        }
        if(workerActor.unconAction is Uncontrollable_RedShoes)
        {
            (workerActor.unconAction as Uncontrollable_RedShoes).isPursing = true;
        }
    }


    public override void OnStart()
    {
        base.OnStart();

    }

    public override void Execute()
    {
        base.Execute();


        if (!target.IsAttackTargetable())
        {
            Finish();
            return;
        }


        MoveOrAttack();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        if (workerActor.unconAction is Uncontrollable_Machine)
        {
            (workerActor.unconAction as Uncontrollable_Machine).target = null;
            (workerActor.unconAction as Uncontrollable_Machine).GetMachineSkill().RemoveAttackTarget(target);
        }
        if (workerActor.unconAction is Uncontrollable_RedShoes)
        {
            (workerActor.unconAction as Uncontrollable_RedShoes).isPursing = false;
        }
    }

    /// <summary>
    /// Workers take red damage equal to actor.damage truncated to int, so 7.8 becomes 7; any other
    /// unit takes 1.
    /// </summary>
    public void GiveDamage()
    {
        if (target is WorkerModel)
        {
            WorkerModel worker = (WorkerModel)target;
            DamageOption option = DamageOption.NORMAL;

            if (workerActor.unconAction is Uncontrollable_Machine && !(worker.unconAction is Uncontrollable_RedShoes))
            {
                option = DamageOption.DONT_KILL;
            }
            
            target.TakeDamage(actor, new DamageInfo(RwbpType.R, (int)actor.damage));

            if (worker.IsDead())
            {
                OnKillTarget();
                return;
            }
        }
        else
        {
            target.TakeDamage(actor, new DamageInfo(RwbpType.R, 1));
        }

    }

    /// <summary>
    /// Finish only marks the command finished, so the calls after it in this method still run on
    /// the same frame.
    /// </summary>
    void OnKillTarget()
    {
        workerActor.unconAction.OnKillTarget();
        if (workerActor.unconAction is Uncontrollable_RedShoes)
        {
            
            Finish();
            if (target is WorkerModel)
            {
                (workerActor.unconAction as Uncontrollable_RedShoes).OnKill(target as WorkerModel);
            }
        }
        if (workerActor.unconAction is Uncontrollable_Machine)
        {
            AgentModel violent = null;
            // Pursuing another agent takes the place of dragging the victim; this happens only
            // when CheckBattleState returns false and has named an agent.
            if (!CheckBattleState(ref violent) && violent != null)
            {
                if (actor is AgentModel)
                {
                    (actor as AgentModel).PursueUnconAgent(violent);
                }
                else if (actor is OfficerModel)
                {
                    (actor as OfficerModel).PursueUnconAgent(violent);
                }
                Finish();
                return;
            }
            Finish();
            // The victim is dragged only if it is a worker that has not itself lost control.
            if (target is WorkerModel && !((WorkerModel)target).CannotControll())
            {
                (workerActor.unconAction as Uncontrollable_Machine).StartDrag(target as WorkerModel);
            }
            
            
        }
    }

    bool CheckBattleState(ref AgentModel attackingAgent)
    {
        var agentlist = SefiraManager.instance.GetSefira(workerActor.currentSefira).agentList.ToArray();
    
        return false;
    }
    /// <summary>
    /// Waits while an attack plays. In range, it stops, attacks and marks the target as under
    /// attack; out of range, it re-paths only when standing still.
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
            target.UnderAttack(actor);
        }
        else
        {
            if (!myMovable.IsMoving())
            {
                myMovable.MoveToMovableNode(target.GetMovableNode(), false);
            }
        }
    }
}
