/*
 * A marksman who never leaves his room: when his counter runs out he fires a magic bullet through
 * a portal at a worker somewhere in the facility (FreischutzAnim opens the portals and fires; the
 * bullet harms everything it passes through) and his counter is whole again once the shots are
 * done. isDefaultState tells whether he is idle, with no shot under way.
 */
using System.Collections.Generic;
using UnityEngine;

public class Freischutz : CreatureBase
{
    private static DamageInfo shotDamage = new DamageInfo(RwbpType.B, 80f);

    public bool isDefaultState = true;

    private FreischutzAnim animScript;

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript = unit.animTarget as FreischutzAnim;
        if (animScript != null)
        {
            animScript.SetScript(this);
        }
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        isDefaultState = true;
    }

    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);
        if (model.GetFeelingState() == CreatureFeelingState.BAD)
        {
            model.SubQliphothCounter();
        }
    }

    public override void ActivateQliphothCounter()
    {
        base.ActivateQliphothCounter();
        WorkerModel target = PickTarget();
        if (target == null)
        {
            model.ResetQliphothCounter();
            return;
        }
        if (animScript != null)
        {
            animScript.ReadyToShoot(target.GetCurrentViewPosition());
            return;
        }
        // With no view to fly the bullet, the shot strikes its target at once.
        target.TakeDamage(model, shotDamage.Copy());
        model.ResetQliphothCounter();
    }

    /// <summary>
    /// A living worker in a corridor, at random.
    /// </summary>
    private WorkerModel PickTarget()
    {
        List<WorkerModel> candidates = new List<WorkerModel>();
        foreach (AgentModel agent in AgentManager.instance.GetAgentList())
        {
            if (!agent.IsDead() && agent.GetMovableNode().GetPassage() != null)
            {
                candidates.Add(agent);
            }
        }
        foreach (OfficerModel officer in OfficerManager.instance.GetOfficerList())
        {
            if (!officer.IsDead() && officer.GetMovableNode().GetPassage() != null)
            {
                candidates.Add(officer);
            }
        }
        if (candidates.Count == 0)
        {
            return null;
        }
        return candidates[Random.Range(0, candidates.Count)];
    }
}
