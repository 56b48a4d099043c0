/*
 * Turns an agent into the attacker for the AuthorNote creature. For 4 seconds the agent is held
 * still. Then the note starts killing and the agent receives an attack command on currentTarget.
 * After that, the command is reissued whenever the agent is idle and the target lives.
 * ChangeTarget switches victims, and each kill is reported back to the note.
 */
using System;
using UnityEngine;

public class Uncontrollable_AuthorNoteMainCharacter : UncontrollableAction
{
    private AgentModel model;
    private AuthorNote note;
    public WorkerModel currentTarget;
    private AuthorNoteWorkerBalloon balloon;

    private GameObject effectObject;

    private Timer actionStartTimer = new Timer();

    public Uncontrollable_AuthorNoteMainCharacter(AgentModel model, AuthorNote note)
    {
        this.model = model;
        this.note = note;
    }

    public override void Init()
    {
        base.Init();
        actionStartTimer.StartTimer(4f);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        RemoveBalloon();
    }

    public override void OnDie()
    {
        base.OnDie();
        RemoveBalloon();
    }

    private void RemoveBalloon()
    {
        if (balloon != null)
        {
            // Each object is nulled once its Destroy call succeeds, so OnDie followed by OnDestroy
            // does not destroy it again.
            try
            {
                UnityEngine.Object.Destroy(balloon.gameObject);
                balloon = null;
            }
            catch (Exception e)
            {
                Debug.LogError("cannot destroy AuthorNoteBalloon2");
            }
        }

        if (effectObject != null)
        {
            try
            {
                UnityEngine.Object.Destroy(effectObject);
                effectObject = null;

            }
            catch (Exception e)
            {
                Debug.Log("cannot destroy effectObject");
            }
        }
    }

    public override void Execute()
    {
        base.Execute();
        if (actionStartTimer.started)
        {
            if (actionStartTimer.RunTimer())
            {
                note.StartKilling();
                model.SetAgentCommand(new UnconAuthorNoteAttackCommand(note, currentTarget));
            }
            else
            {
                // Stopping the agent every tick keeps it frozen for the whole delay.
                model.StopAction();
                return;
            }
        }

        // Restores the attack once the previous command has ended, but not after the target has
        // died.
        if (currentTarget != null && model.GetCurrentCommand() == null && !currentTarget.IsDead())
        {
            model.SetAgentCommand(new UnconAuthorNoteAttackCommand(note, currentTarget));
        }
    }

    public void ChangeTarget(WorkerModel target)
    {
        currentTarget = target;
        // While the delay is still counting, the new target is only stored and is used when the
        // timer fires.
        if (!actionStartTimer.started)
        {
            model.SetAgentCommand(new UnconAuthorNoteAttackCommand(note, currentTarget));
        }
    }

    public override void OnKillTarget()
    {
        base.OnKillTarget();
        note.OnKillCharacter(currentTarget);
    }
}
