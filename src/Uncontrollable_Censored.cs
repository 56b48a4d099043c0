/*
 * Makes a worker walk as a sacrifice to the Censored creature's workspace. Init makes the worker
 * invincible and subscribes to the Update notice; after about 3 seconds of unscaled time, Update
 * unsubscribes and closes the roulette window. Execute moves the worker once the animator allows
 * it and reports arrival. If the creature escapes or the stage ends, the sacrifice is cancelled,
 * and death before arrival also reports failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Uncontrollable_Censored : UncontrollableAction, IObserver
{
    private WorkerModel model;
    private Censored script;
    private MapNode workSpace;
    private bool init;
    private bool arrived;
    private float waitTime = 3.0f;

    public Uncontrollable_Censored(WorkerModel worker, Censored script)
    {
        model = worker;
        this.script = script;
        workSpace = script.model.GetWorkspaceNode();
    }

    public override void Init()
    {
        SetHierarchicalIndex(HierarchicalDataManager.instance.InitialSetting(HierarchicalDataManager.Uncon, GetHierachicalName()));
        Notice.instance.Observe(NoticeName.Update, this);
        model.SetInvincible(true);
    }

    private void Move()
    {
        model.MoveToNode(workSpace);
    }

    private void Update()
    {
        if(init)
        {
            return;
        }
        if (waitTime >= 0)
        {
            // Unscaled time keeps the wait running while the game's time scale is 0. Since the
            // wait ends only once waitTime drops below 0, it lasts slightly over 3 seconds.
            waitTime -= Time.unscaledDeltaTime;
        }
        else
        {
            init = true;
            AfterInit();
        }
    }

    private void AfterInit()
    {
        Notice.instance.Remove(NoticeName.Update, this);
        RouletteWindow.currentWindow.OnClose();
    }

    public override void Execute()
    {
        // Nothing happens until the animator's StartMove flag is set.
        if (!model.workerAnimator.GetBool("StartMove"))
        {
            return;
        }
        model.workerAnimator.SetBool("Moving", model.GetMovableNode().IsMoving());
        // After arrival, only the Moving flag is kept up to date.
        if (arrived)
        {
            return;
        }
        if (model.GetCurrentNode() == workSpace)
        {
            OnArrived();
        }
        // Re-issues the move to the workspace whenever the worker is idle.
        if (!model.GetMovableNode().IsMoving() && model.GetCurrentCommand() == null)
        {
            Move();
        }
        if (script.model.IsEscaped())
        {
            Destroy();
        }
    }

    public void OnArrived()
    {
        script.OnVictimArrived();
        arrived = true;
    }

    public override void OnDie()
    {
        // Dying after arrival is not a failure; only an unfinished walk calls OnSacrificeFail.
        if (!arrived)
        {
            script.OnSacrificeFail();
        }
    }

    public void OnNotice(string notice, params object[] param)
    {
        if(notice == NoticeName.Update)
        {
            Update();
        }
    }

    public override void OnStageEnd()
    {
        base.OnStageEnd();
        Destroy();
    }

    private void Destroy()
    {
        // Returns the worker to normal control, invincibility and animation, and always reports
        // failure, whether reached through an escape or the stage end.
        model.ClearUnconCommand();
        model.SetInvincible(false);
        model.GetWorkerUnit().animChanger.ChangeAnimator();
        script.OnSacrificeFail();
    }
}
