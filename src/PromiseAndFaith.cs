/*
 * Each finished work ends with a reinforcement of the agent who did it: the creature's animation
 * plays it out, and at its result (DetermineReinforcement) a work that left the creature in a
 * good mood strengthens the agent for the rest of the day, while a bad one breaks the agent's
 * faith (white damage). The animation's end (ExitReinforcementProcess) closes the process.
 */
using UnityEngine;

public class PromiseAndFaith : CreatureBase
{
    private const int reinforceStat = 5;
    private const float failDamage = 10f;

    private PromiseAndFaithAnim animScript;
    private AgentModel reinforcedAgent;
    private CreatureFeelingState reinforceFeeling = CreatureFeelingState.NONE;

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        animScript = unit.animTarget as PromiseAndFaithAnim;
        if (animScript != null)
        {
            animScript.SetScript(this);
        }
    }

    public override void OnStageStart()
    {
        base.OnStageStart();
        reinforcedAgent = null;
        reinforceFeeling = CreatureFeelingState.NONE;
    }

    public override void OnFinishWork(UseSkill skill)
    {
        base.OnFinishWork(skill);
        reinforcedAgent = skill.agent;
        reinforceFeeling = model.GetFeelingState();
        if (animScript != null)
        {
            animScript.animator.SetBool("Reinforce", true);
        }
    }

    /// <summary>
    /// The moment the reinforcement's result shows: the agent gains or loses by the mood.
    /// </summary>
    public void DetermineReinforcement()
    {
        if (reinforcedAgent == null || reinforcedAgent.IsDead())
        {
            return;
        }
        bool success = reinforceFeeling == CreatureFeelingState.GOOD;
        if (success)
        {
            UnitStatBuf buf = new UnitStatBuf(float.PositiveInfinity);
            buf.maxHp = reinforceStat;
            buf.maxMental = reinforceStat;
            buf.workProb = reinforceStat;
            reinforcedAgent.AddUnitBuf(buf);
        }
        else if (reinforceFeeling == CreatureFeelingState.BAD)
        {
            reinforcedAgent.TakeDamage(model, new DamageInfo(RwbpType.W, failDamage));
        }
        if (animScript != null)
        {
            animScript.animator.SetBool("Success", success);
        }
    }

    public void ExitReinforcementProcess()
    {
        reinforcedAgent = null;
        reinforceFeeling = CreatureFeelingState.NONE;
        if (animScript != null)
        {
            animScript.animator.SetBool("Reinforce", false);
            animScript.animator.SetBool("Success", false);
        }
    }
}
