/*
 * Holds a unit's commands in order, and the head is the one that runs. Execute ticks the head;
 * once it reports finished, Execute removes, stops and destroys it, then starts the next.
 * SetCommand replaces everything. AddFirst interrupts the running command without discarding it.
 * AddLast appends a command that is initialised now but started only when it reaches the head.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RabbitCommandQueue
{
    private LinkedList<UnitCommand> queue;
    private UnitModel _actor;

    public RabbitCommandQueue(UnitModel actor)
    {
        queue = new LinkedList<UnitCommand>();
        _actor = actor;
    }

    public UnitCommand GetCurrentCmd()
    {
        if(queue.Count <= 0)
        {
            return null;
        }
        return queue.First.Value;
    }

    public void Execute(UnitModel actor)
    {
        if (queue.Count > 0)
        {
            UnitCommand cmd = queue.First.Value;
            cmd.Execute();
            // The head is removed only if it is still the same command, since its Execute may
            // already have replaced or cleared the queue.
            if (cmd.isFinished && queue.Count > 0 && queue.First.Value == cmd)
            {
                queue.RemoveFirst();
                cmd.OnStop();
                cmd.OnDestroy();
                if (queue.Count > 0)
                {
                    queue.First.Value.OnStart();
                }
            }
        }
    }

    public void Clear()
    {
        foreach (UnitCommand cmd in queue)
        {
            // Every queued command, started or not, is marked finished, stopped and destroyed
            // before the list is emptied.
            cmd.isFinished = true;
            cmd.OnStop();
            cmd.OnDestroy();
        }
        queue.Clear();
    }

    public void SetCommand(UnitCommand cmd)
    {
        Clear();
        queue.AddFirst(cmd);
        cmd.OnInit(_actor);
        cmd.OnStart();
    }
    public void AddFirst(UnitCommand cmd)
    {
        if(queue.Count > 0)
        {
            // The interrupted head is stopped but kept. When the new command finishes, Execute
            // calls OnStart on it again so it resumes.
            queue.First.Value.OnStop();
        }
        queue.AddFirst(cmd);
        cmd.OnInit(_actor);
        cmd.OnStart();
    }
    public void AddLast(UnitCommand cmd)
    {
        bool wasEmpty = queue.Count == 0;
        queue.AddLast(cmd);
        // OnStart here only if this command is the head. Otherwise Execute starts it once everything ahead of it has finished.
        cmd.OnInit(_actor);
        if (wasEmpty)
        {
            cmd.OnStart();
        }
    }
}
