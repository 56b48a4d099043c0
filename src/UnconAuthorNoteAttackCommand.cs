/*
 * Makes a worker under an out-of-control effect chase a colleague and strike it within reach.
 * Execute ends the command when the target cannot be attacked, is invincible, or has stayed far
 * away for three seconds. Every frame it also cancels the target's current work or action.
 * CheckRanage does the chasing, facing and striking, while the uncon action in workerActor decides
 * whether a strike kills. GiveDamage reports a kill back to that action.
 */
using UnityEngine;

public class UnconAuthorNoteAttackCommand : WorkerCommand,WorkerAttackCommand
{
    WorkerModel target;
    WorkerModel workerActor;
    public float elapsedTime = 0;
    /// <summary>
    /// Seconds the target has continuously been more than 10 away; three of them end the command.
    /// </summary>
    public float missTargetTime = 0;
    AuthorNote note;
    float range = 2.0f;
    public UnconAuthorNoteAttackCommand(AuthorNote note, WorkerModel target)
    {
        this.target = target;
    }
    public override void OnInit(WorkerModel agent)
    {
        base.OnInit(agent);
        // workerActor has to be set here, before CheckRanage or OnKillTarget use it.
        workerActor = agent;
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

        if (missTargetTime>=3.0f)
        {
            Finish();
            return;
        }
        CheckRanage();

        // Keeps the target from working while it is hunted: an agent's skill is cancelled and an
        // officer's action is stopped.
        WorkerModel t = target;
        if(t is AgentModel)
        {
            AgentModel agent = t as AgentModel;
            if(agent.currentSkill!=null)
            {
                agent.currentSkill.CancelWork();
            }
        }
        else if (t is OfficerModel)
        {
            t.StopAction();
        }
        


        if (t.invincible)
        {
            Finish();
        }
    }

    public override void OnStop()
    {
        base.OnStop();
        var movable = actor.GetMovableNode();
        movable.StopMoving();
    }

    public void GiveDamage()
    {
        WorkerModel t = target;
        if (t.IsDead())
        {
            OnKillTarget();
        }
    }

    void OnKillTarget()
    {
        workerActor.unconAction.OnKillTarget();
    }

    /// <summary>
    /// The local range holds the measured distance, while this.range is the 2-unit reach it is
    /// compared against.
    /// </summary>
    void CheckRanage()
    {
        float range = MovableObjectNode.GetDistance(actor.GetMovableNode(), target.GetMovableNode());
        if (range <= this.range)
        {
            float left, right;
            left = actor.GetCurrentViewPosition().x;
            right = target.GetCurrentViewPosition().x;
            // Both units turn to face each other; at equal x, neither direction changes.
            if (left > right)
            {
                actor.GetMovableNode().SetDirection(UnitDirection.LEFT);
                target.GetMovableNode().SetDirection(UnitDirection.RIGHT);
            }
            if(left < right)
            {
                actor.GetMovableNode().SetDirection(UnitDirection.RIGHT);
                target.GetMovableNode().SetDirection(UnitDirection.LEFT);
            }
            if (actor.remainAttackDelay <= 0)
            {
                actor.SetAttackDelay();
                workerActor.OnAttackWorker(target);
                target.UnderAttack(actor);
                var dmg = (int)actor.damage;
                // When the uncon action says this strike kills and carries out the kill, the
                // command ends before movement is stopped.
                if (
                    workerActor.unconAction != null &&
                    workerActor.unconAction.IsNextAttackWillKillTarget() &&
                    workerActor.unconAction.OnNextAttakInvokeKill())
                {
                    Finish();
                    return;
                }
                if(target is OfficerModel)
                {
                    ((OfficerModel)target).StopAction();
                }
            }
            var movable = actor.GetMovableNode();
            movable.StopMoving();
        }
        else
        {
            
            if (actor.remainMoveDelay > 0)
            {
                return;
            }
            var myMovable = actor.GetMovableNode();
            if (!myMovable.IsMoving())
            {
                // A blocked path ends the chase, and the blocked timer is reset to zero.
                if (myMovable.isBlocked)
                {
                    myMovable.blockedTimer = 0;
                    Finish();
                    return;
                }
                myMovable.MoveToMovableNode(target.GetMovableNode(), false);
            }
        }
        // For example, at a distance of 12 the miss time grows every frame; any frame within 10
        // clears it.
        if (range > 10)
        {
            missTargetTime += Time.deltaTime;
        }
        else
        {
            missTargetTime = 0f;
        }
    }

}
