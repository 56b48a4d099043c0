/*
 * Lead-in to panic for a worker hit by a BlackLoveBuf. Init halts the worker, sets a panic face
 * and a special animator, and sets a 2.667-second wait. Execute counts that wait only while the
 * worker is on a non-isolated passage. When the wait ends, Execute has the buf make a heart,
 * restores the animator, marks the unit panicked and forces agents into R panic.
 */
using UnityEngine;

public class BlackLovePanicReady : PanicReady
{
    private BlackLoveBuf buf;

    public BlackLovePanicReady(WorkerModel target, BlackLoveBuf buf) : base(target)
    {
        this.buf = buf;
    }

    public override void Init()
    {
        if (actor.haltUpdate)
        {
            actor.ReleaseUpdate();
        }

        actor.StopAction();
        actor.GetMovableNode().StopMoving();
        waitTime = 2.667f;
        actor.SetWorkerFaceType(WorkerSprite.WorkerFaceType.PANIC);
        actor.GetWorkerUnit().animChanger.ChangeAnimator(WorkerSpine.AnimatorName.BlackCorpsAgentCTRL, false);
    }

    public override void Execute()
    {
        PassageObjectModel passage = actor.GetMovableNode().GetPassage();
        // Otherwise the countdown pauses and a worker not already walking is sent toward a random
        // node of its currentSefira.
        if (passage == null || passage.IsIsolate())
        {
            if (!actor.GetMovableNode().IsMoving())
                actor.MoveToNode(MapGraph.instance.GetSepiraNodeByRandom(actor.currentSefira));
            return;
        }

        actor.StopAction();
        elapsedTime += Time.deltaTime;
        if (elapsedTime > waitTime)
        {
            buf.MakeHeart();
            WorkerUnit unit = actor.GetWorkerUnit();
            unit.animChanger.ChangeAnimator();
            unit.SetPanic(true);
            if (unit is AgentUnit agentUnit)
            {
                agentUnit.OnChangeWeapon();
            }

            StartPanic();
        }
    }

    public void StartPanic()
    {
        if (actor is AgentModel agentModel)
        {
            agentModel.ForcelyPanic(RwbpType.R);
        }
    }
}
