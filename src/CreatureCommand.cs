/*
 * One order a creature carries out over several fixed steps (move, attack, pursue). The queue
 * calls OnInit when it takes the command, OnStart when the command becomes the running one,
 * Execute each step, and OnStop and OnDestroy when it ends. Finish marks it done and calls the
 * end callback once.
 */
public class CreatureCommand
{
    public delegate void OnCommandEnd();

    public CreatureModel actor;
    public CreatureCommandQueue cmdQueue;
    public bool isFinished;

    public OnCommandEnd endCmd;

    public virtual void OnInit(CreatureModel creature, CreatureCommandQueue cmdQueue)
    {
        actor = creature;
        this.cmdQueue = cmdQueue;
    }

    public virtual void OnStart()
    {
    }

    public virtual void Execute()
    {
    }

    public virtual void OnStop()
    {
    }

    public virtual void OnDestroy()
    {
    }

    public void Finish()
    {
        isFinished = true;
        if (endCmd != null)
        {
            OnCommandEnd end = endCmd;
            endCmd = null;
            end();
        }
    }

    public void SetEndCommand(OnCommandEnd end)
    {
        endCmd = end;
    }
}
