/*
 * The command a creature carries out. Execute ticks it and, once it has finished, stops and
 * destroys it. SetCommand replaces whatever ran before.
 */
using System.Collections.Generic;

public class CreatureCommandQueue
{
    private LinkedList<CreatureCommand> _queue = new LinkedList<CreatureCommand>();
    private CreatureModel _actor;

    public CreatureCommandQueue(CreatureModel actor)
    {
        _actor = actor;
    }

    public CreatureCommand GetCurrentCmd()
    {
        return _queue.Count == 0 ? null : _queue.First.Value;
    }

    public void Execute(CreatureModel actor)
    {
        if (_queue.Count == 0)
        {
            return;
        }
        CreatureCommand cmd = _queue.First.Value;
        if (!cmd.isFinished)
        {
            cmd.Execute();
        }
        // The head may have replaced or cleared the queue while it ran.
        if (cmd.isFinished && _queue.Count > 0 && _queue.First.Value == cmd)
        {
            _queue.RemoveFirst();
            cmd.OnStop();
            cmd.OnDestroy();
        }
    }

    public void Clear()
    {
        List<CreatureCommand> cmds = new List<CreatureCommand>(_queue);
        _queue.Clear();
        foreach (CreatureCommand cmd in cmds)
        {
            cmd.isFinished = true;
            cmd.OnStop();
            cmd.OnDestroy();
        }
    }

    public void SetCommand(CreatureCommand cmd)
    {
        Clear();
        _queue.AddFirst(cmd);
        cmd.OnInit(_actor, this);
        cmd.OnStart();
    }
}
