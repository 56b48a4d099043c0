/*
 * Keeps a worker's commands in a linked list whose head is the command that is running, and drives
 * their lifecycle. A command gets OnInit when it is queued, OnStart when it becomes the head, and
 * OnStop then OnDestroy when it is removed. Execute runs the head each tick; once the head reports
 * finished, Execute drops it and starts the next command.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorkerCommandQueue
{
    private LinkedList<WorkerCommand> queue;

    private WorkerModel actor;

    public WorkerCommandQueue(WorkerModel actor)
    {
        queue = new LinkedList<WorkerCommand>();
        this.actor = actor;
    }

    public WorkerCommand GetCurrentCmd()
    {
        if (queue.Count <= 0)
        {
            return null;
        }

        return queue.First.Value;
    }

    public void Execute(WorkerModel agent)
    {
        if (queue.Count > 0)
        {
            WorkerCommand workerCommand = queue.First.Value;
            workerCommand.Execute();
            // The head is checked again because the command's own Execute may have cleared or
            // replaced the queue.
            if (workerCommand.isFinished && queue.Count > 0 && queue.First.Value == workerCommand)
            {
                queue.RemoveFirst();
                workerCommand.OnStop();
                workerCommand.OnDestroy();
                if (queue.Count > 0)
                {
                    queue.First.Value.OnStart();
                }
            }
        }
    }

    public void Clear()
    {
        // The queue is emptied first and the loop runs over a copy, so callbacks that change the
        // queue cannot disturb the loop.
        List<WorkerCommand> workerCommandList = new List<WorkerCommand>(queue);
        queue.Clear();
        ClearQueue(workerCommandList);
    }

    private void ClearQueue(List<WorkerCommand> copied)
    {
        try
        {
            foreach (WorkerCommand iter in copied)
            {
                iter.isFinished = true;
                iter.OnStop();
                iter.OnDestroy();
            }
        }
        catch (System.StackOverflowException e)
        {
            Debug.LogError(e);
        }
    }

    public void SetAgentCommand(WorkerCommand cmd)
    {
        Clear();
        queue.AddFirst(cmd);
        cmd.OnInit(actor);
        cmd.OnStart();
    }

    public void AddFirst(WorkerCommand cmd)
    {
        if (queue.Count > 0)
        {
            // The displaced head is stopped but kept in the queue; Execute starts it again once
            // the new head finishes.
            queue.First.Value.OnStop();
        }

        queue.AddFirst(cmd);
        cmd.OnInit(actor);
        cmd.OnStart();
    }

    public void AddLast(WorkerCommand cmd)
    {
        // OnStart is called here only if the command is the head; otherwise Execute starts it when it is promoted to head.
        bool wasEmpty = queue.Count == 0;
        queue.AddLast(cmd);
        cmd.OnInit(actor);
        if (wasEmpty)
        {
            cmd.OnStart();
        }
    }
}
