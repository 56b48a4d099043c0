/*
 * The look of the blue star (BlueStar). Breaking out it rises through a gate: the animation calls
 * back when it touches the gate (OnCalled 0, the star moves to its new department) and when it
 * has come through (OnCalled 1). Each attack sends its sound through the whole facility: at the
 * attack's moment (OnCalled 2) every worker is struck (BlueStar.GiveGlobalDamage).
 */
using System.Collections.Generic;
using UnityEngine;

public class BlueStarAnim : CreatureAnimEventCalled
{
    private BlueStar _script;
    private Vector3 _defaultScale = Vector3.one;

    public void SetScript(BlueStar script)
    {
        _script = script;
        _defaultScale = transform.localScale;
    }

    public void Escape()
    {
        if (animator == null)
        {
            _script.OnReadyForTeleport();
            _script.OnTeleportEnd();
            return;
        }
        animator.SetTrigger("Escape");
    }

    public void Attack()
    {
        if (animator == null)
        {
            StrikeAll();
            return;
        }
        animator.SetTrigger("Attack");
    }

    public void OnReturn()
    {
        transform.localScale = _defaultScale;
        if (animator != null)
        {
            animator.SetTrigger("Return");
        }
    }

    /// <summary>
    /// Scales the star by factor of its size in the room, keeping its facing.
    /// </summary>
    public void SetScale(float factor)
    {
        transform.localScale = new Vector3(_defaultScale.x * factor, _defaultScale.y * factor, _defaultScale.z);
    }

    public override void OnCalled(int i)
    {
        base.OnCalled(i);
        switch (i)
        {
            case 0:
                _script.OnReadyForTeleport();
                break;
            case 1:
                _script.OnTeleportEnd();
                break;
            case 2:
                StrikeAll();
                break;
        }
    }

    private void StrikeAll()
    {
        List<WorkerModel> workers = new List<WorkerModel>();
        foreach (AgentModel agent in AgentManager.instance.GetAgentList())
        {
            if (!agent.IsDead())
            {
                workers.Add(agent);
            }
        }
        foreach (OfficerModel officer in OfficerManager.instance.GetOfficerList())
        {
            if (!officer.IsDead())
            {
                workers.Add(officer);
            }
        }
        foreach (WorkerModel worker in workers)
        {
            _script.GiveGlobalDamage(worker);
        }
    }
}
