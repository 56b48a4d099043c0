/*
 * Base for unit commands: OnInit binds the actor, OnStart, Execute, OnStop and OnDestroy are hooks
 * for subclasses, and Finish marks completion.
 */
using UnityEngine;

public class UnitCommand
{
    public UnitModel actor;
    public bool isFinished;
    public bool isRemoved;
    public UnitCommand()
    {
    }

    public virtual void OnInit(WorkerModel worker)
    {
        actor = worker;
    }

    public virtual void OnInit(UnitModel actor)
    {
        this.actor = actor;
    }

    public virtual void OnInit(StandingItemModel standing)
    {
        this.actor = standing;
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

    /// <summary>
    /// Only sets the flag; the caller keeps running to the end of its method.
    /// </summary>
    public void Finish()
    {
        isFinished = true;
    }

    
}
