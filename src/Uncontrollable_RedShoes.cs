/*
 * A worker in the red shoes (RedShoes): it dances after the other workers of its corridor and
 * strikes them down (WorkerModel.PursueUnconAgent; isPursing while a chase is on, OnKill counts
 * the dead), wandering when there is no one near. Only its death takes the shoes off; clicking it
 * opens the suppression order.
 */
using System.Collections.Generic;
using UnityEngine;

public class Uncontrollable_RedShoes : UncontrollableAction
{
    public bool isPursing = false;
    public int killCount = 0;

    private WorkerModel model;
    private RedShoes shoes;

    public Uncontrollable_RedShoes(WorkerModel model, RedShoes shoes)
    {
        this.model = model;
        this.shoes = shoes;
    }

    public override void Init()
    {
        model.LoseControl();
        model.SetFaction(FactionTypeList.StandardFaction.PanicWorker);
        if (model.GetWorkerUnit() != null && model.GetWorkerUnit().animChanger != null)
        {
            model.GetWorkerUnit().animChanger.ChangeAnimator(WorkerSpine.AnimatorName.RedShoesAgentCTRL);
        }
    }

    public override void Execute()
    {
        if (isPursing || model.IsDead())
        {
            return;
        }
        WorkerModel target = FindTarget();
        if (target != null)
        {
            model.PursueUnconAgent(target);
        }
        else if (!model.GetMovableNode().IsMoving())
        {
            model.MoveToNode(MapGraph.instance.GetRoamingNodeByRandom(), true);
        }
    }

    /// <summary>
    /// The nearest living worker of its corridor.
    /// </summary>
    private WorkerModel FindTarget()
    {
        PassageObjectModel passage = model.GetMovableNode().GetPassage();
        if (passage == null)
        {
            return null;
        }
        WorkerModel best = null;
        float bestDist = float.MaxValue;
        foreach (MovableObjectNode node in passage.GetEnteredTargets(model.GetMovableNode()))
        {
            WorkerModel worker = node.GetUnit() as WorkerModel;
            if (worker == null || worker.IsDead() || !worker.IsAttackTargetable())
            {
                continue;
            }
            float dist = MovableObjectNode.GetDistance(model.GetMovableNode(), node);
            if (dist < bestDist)
            {
                best = worker;
                bestDist = dist;
            }
        }
        return best;
    }

    public void OnKill(WorkerModel victim)
    {
        isPursing = false;
        killCount++;
        victim.SetSpecialDeadScene(WorkerSpine.AnimatorName.RedShoesAgentDead);
    }

    public override void OnClick()
    {
        if (!model.IsDead())
        {
            CommandWindow.CommandWindow.CreateWindow(CommandType.Suppress, model);
        }
    }

    public override bool IsPreferredTouch()
    {
        return true;
    }

    public override void OnDie()
    {
        shoes.OnWearerGone(model);
    }

    /// <summary>
    /// The day ends with the shoes still on: the dance has worn the wearer out.
    /// </summary>
    public override void OnStageEnd()
    {
        shoes.OnWearerGone(model);
        model.Die();
    }
}
