/*
 * A creature that stays in its room and spreads itself through the staff: a work that leaves it
 * in a bad mood infests the agent (ViscusSnakeBuf). The infestation grows in stages, passes to the
 * workers a carrier stands next to (CheckInfection), and at its last stage the carrier turns on
 * the others (Uncontrollable_ViscusSnake).
 */
using UnityEngine;

public class ViscusSnake : CreatureBase
{
    /// <summary>
    /// Percent chance that a worker standing next to a carrier catches the infestation.
    /// </summary>
    private const int infectionProb = 25;

    private ViscusSnakeAnim animScript;

    public static void Log(string text)
    {
        Debug.Log("[ViscusSnake] " + text);
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript = unit.animTarget as ViscusSnakeAnim;
        if (animScript != null)
        {
            animScript.SetScript(this);
        }
    }

    public override void OnEnterRoom(UseSkill skill)
    {
        base.OnEnterRoom(skill);
        if (animScript != null)
        {
            animScript.StartWork();
        }
    }

    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);
        if (animScript != null)
        {
            animScript.EndWork();
        }
        if (model.GetFeelingState() == CreatureFeelingState.BAD && !skill.agent.IsDead())
        {
            InfestAgent(skill.agent);
        }
    }

    /// <summary>
    /// Puts the infestation in worker unless it already carries one.
    /// </summary>
    public void InfestAgent(WorkerModel worker)
    {
        if (worker.IsDead() || worker.HasUnitBuf(UnitBufType.VISCUSSNAAKE_INFESTED))
        {
            return;
        }
        Log(worker.GetUnitName() + " is infested");
        worker.AddUnitBuf(new ViscusSnakeBuf(this));
    }

    /// <summary>
    /// One roll of whether worker, standing next to a carrier, catches the infestation.
    /// </summary>
    public bool CheckInfection(WorkerModel worker)
    {
        return !worker.IsDead() && !worker.invincible && Prob(infectionProb);
    }
}
