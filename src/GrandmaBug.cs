/*
 * The grandmother of the horde (HordeOfBugs). It bursts out of the floor of a department's main
 * corridor (DelayedEnable, SetCurrentPassage): workers standing where it comes up are eaten
 * (InvokeAppearDamage, thrown by GrandmaBugAnim), and its cry shakes every worker of the corridor
 * (MakeCloseMentalDamage). It lays mother bugs (InvokeSpawn), stays stayTime, then digs in
 * (OnDisappear) and comes up in another department after a while.
 */
using System.Collections.Generic;
using UnityEngine;

public class GrandmaBug : HordeOfBugsScript
{
    public enum AnimationState
    {
        DEAFULT,
        APPEAR,
        DISAPPEAR,
        SPAWN
    }

    private const float stayTime = 30f;
    private const float spawnTime = 10f;
    private const float eatRange = 3f;
    private const float eatDamage = 999f;
    private const float cryDamage = 5f;

    private GrandmaBugAnim animScript;
    private Timer enableTimer = new Timer();
    private Timer stayTimer = new Timer();
    private Timer spawnTimer = new Timer();
    private bool active;
    private int spawnIndex;

    public override void SetEvent(HordeOfBugs hob)
    {
        base.SetEvent(hob);
        animScript = model.unit.anim as GrandmaBugAnim;
        if (animScript != null)
        {
            animScript.SetScript(this);
        }
    }

    public override bool CanTakePhsyicalDamage(UnitModel target)
    {
        return active;
    }

    /// <summary>
    /// Puts it under the middle of passage.
    /// </summary>
    public void SetCurrentPassage(PassageObjectModel passage)
    {
        if (passage != null && passage.centerNode != null)
        {
            model.SetPosition(passage.centerNode);
        }
    }

    /// <summary>
    /// It comes up after delay seconds.
    /// </summary>
    public void DelayedEnable(float delay)
    {
        enableTimer.StartTimer(delay);
    }

    private void Appear()
    {
        active = true;
        _state = StandingItemState.DEFAULT;
        Movable.SetActive(true);
        model.unit.gameObject.SetActive(true);
        stayTimer.StartTimer(stayTime);
        spawnTimer.StartTimer(spawnTime);
        if (animScript != null)
        {
            animScript.gameObject.SetActive(true);
            animScript.SetActive(true);
            animScript.SetAnimation(AnimationState.APPEAR);
            return;
        }
        InvokeAppearDamage();
        MakeCloseMentalDamage();
    }

    public override void OnFixedUpdate(StandingItemModel model)
    {
        if (_state == StandingItemState.BREAKDOWN)
        {
            return;
        }
        if (enableTimer.RunTimer())
        {
            Appear();
        }
        if (!active)
        {
            return;
        }
        if (spawnTimer.RunTimer())
        {
            spawnTimer.StartTimer(spawnTime);
            if (animScript != null)
            {
                animScript.SetAnimation(AnimationState.SPAWN);
            }
            else
            {
                InvokeSpawn();
            }
        }
        if (stayTimer.RunTimer())
        {
            spawnTimer.StopTimer();
            if (animScript != null)
            {
                animScript.SetAnimation(AnimationState.DISAPPEAR);
            }
            else
            {
                OnDisappear();
            }
        }
    }

    private List<WorkerModel> WorkersInPassage()
    {
        List<WorkerModel> result = new List<WorkerModel>();
        PassageObjectModel passage = Passage;
        if (passage == null)
        {
            return result;
        }
        foreach (MovableObjectNode node in passage.GetEnteredTargets(Movable))
        {
            WorkerModel worker = node.GetUnit() as WorkerModel;
            if (worker != null && !worker.IsDead() && !result.Contains(worker) && (!(worker is AgentModel) || ((AgentModel)worker).activated))
            {
                result.Add(worker);
            }
        }
        return result;
    }

    /// <summary>
    /// It comes up under them: the workers in reach are eaten, and their bodies are thrown.
    /// </summary>
    public void InvokeAppearDamage()
    {
        List<GrandmaBugAnim.AgentControl> thrown = new List<GrandmaBugAnim.AgentControl>();
        Vector3 center = Movable.GetCurrentViewPosition();
        foreach (WorkerModel worker in WorkersInPassage())
        {
            if (!IsInRange(worker, eatRange * Movable.currentScale))
            {
                continue;
            }
            worker.TakeDamage(model, new DamageInfo(RwbpType.R, eatDamage));
            if (!worker.IsDead() || worker.GetWorkerUnit() == null)
            {
                continue;
            }
            GrandmaBugAnim.AgentControl control = new GrandmaBugAnim.AgentControl();
            control.targetWorker = worker;
            control.targetWorkerUnit = worker.GetWorkerUnit();
            control.initalPosition = worker.GetCurrentViewPosition();
            control.targetPosition = center;
            control.distance_x = center.x - worker.GetCurrentViewPosition().x;
            control.distance_y = center.y - worker.GetCurrentViewPosition().y;
            thrown.Add(control);
        }
        if (thrown.Count > 0 && animScript != null)
        {
            animScript.StartDeadWorkerControl(thrown);
        }
    }

    /// <summary>
    /// Its cry: every worker of the corridor loses some of its mind.
    /// </summary>
    public void MakeCloseMentalDamage()
    {
        foreach (WorkerModel worker in WorkersInPassage())
        {
            worker.TakeDamage(model, new DamageInfo(RwbpType.W, cryDamage));
        }
    }

    /// <summary>
    /// A mother bug comes out beside it.
    /// </summary>
    public void InvokeSpawn()
    {
        randomEvent.EnableBugs(BugType.MOTHER, Movable.GetCurrentNode() ?? Passage.centerNode, spawnIndex++ % 2 == 0 ? UnitDirection.RIGHT : UnitDirection.LEFT);
    }

    /// <summary>
    /// Dug in: it moves under another department and comes up again after a while.
    /// </summary>
    public void OnDisappear()
    {
        active = false;
        if (animScript != null)
        {
            animScript.SetActive(false);
        }
        SetCurrentPassage(randomEvent.GetOtherpassage(Passage));
        DelayedEnable(Random.Range(HordeOfBugs.DelayEnableMin, HordeOfBugs.DelayEnableMax));
    }

    public override void OnBreakDown()
    {
        base.OnBreakDown();
        active = false;
        enableTimer.StopTimer();
        stayTimer.StopTimer();
        spawnTimer.StopTimer();
        if (animScript != null)
        {
            animScript.Dead();
        }
        randomEvent.ManualDisable();
    }
}
