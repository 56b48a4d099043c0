/*
 * A pair of red shoes that stay in their room until someone wears them. A work that leaves them
 * in a bad mood lowers their counter; at zero the agent of that work (or, gone, another agent of
 * their department) puts them on and dances to kill (Uncontrollable_RedShoes) until it dies; then
 * the shoes are back in their room (OnWearerGone).
 */
using System.Collections.Generic;
using UnityEngine;

public class RedShoes : CreatureBase
{
    private AgentModel lastWorker;
    private WorkerModel wearer;

    public override void OnStageStart()
    {
        base.OnStageStart();
        lastWorker = null;
        wearer = null;
    }

    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);
        lastWorker = skill.agent;
        if (model.GetFeelingState() == CreatureFeelingState.BAD && wearer == null)
        {
            model.SubQliphothCounter();
        }
    }

    public override void ActivateQliphothCounter()
    {
        base.ActivateQliphothCounter();
        WorkerModel target = CanWear(lastWorker) ? lastWorker : PickWearer();
        if (target == null)
        {
            model.ResetQliphothCounter();
            return;
        }
        wearer = target;
        if (target is AgentModel)
        {
            ((AgentModel)target).ForcelyCancelWork();
        }
        target.StopAction();
        target.SetUncontrollableAction(new Uncontrollable_RedShoes(target, this));
        MakeSound("wear");
    }

    private bool CanWear(WorkerModel worker)
    {
        return worker != null && !worker.IsDead() && !worker.IsCrazy() && worker.GetMovableNode().GetPassage() != null;
    }

    private WorkerModel PickWearer()
    {
        List<WorkerModel> candidates = new List<WorkerModel>();
        foreach (AgentModel agent in AgentManager.instance.GetAgentList())
        {
            if (CanWear(agent) && agent.GetCurrentSefira() == model.sefiraOrigin)
            {
                candidates.Add(agent);
            }
        }
        return candidates.Count == 0 ? null : candidates[Random.Range(0, candidates.Count)];
    }

    /// <summary>
    /// The wearer is dead or the day is over: the shoes are back in their room.
    /// </summary>
    public void OnWearerGone(WorkerModel worker)
    {
        if (worker != wearer)
        {
            return;
        }
        wearer = null;
        model.ResetQliphothCounter();
    }
}
