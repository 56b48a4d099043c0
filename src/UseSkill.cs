/*
 * One work: an agent works on a creature with one work type (skillTypeInfo, R/W/B/P by its
 * rwbpType). InitUseSkillAction gives the agent a ManageCreatureAgentCommand, which walks it into
 * the creature's room and then drives the work each fixed update (OnFixedUpdate):
 *   - on entering, the creature's StartWork (OnEnterRoom);
 *   - every secondsPerTick one tick: a success check against GetWorkSuccessProb; a success fills
 *     an energy box, a failure hurts the agent by the creature's work damage (its type decides
 *     body or mind); there are as many ticks as the creature has boxes (maxCubeCount);
 *   - once every box is done, the creature's OnSkillGoalComplete, which may pause the work
 *     (PauseWorking / ResumeWorking); then the result: the boxes filled set the creature's
 *     feeling (FinishWork: OnFinishWork, OnWorkClosed), the energy goes to EnergyModel, the
 *     agent gains experience in the stat of the work type, and the creature's ReleaseWork
 *     (OnReleaseWork) starts its cool time. What the feeling does to the qliphoth counter is the
 *     creature script's own.
 * CancelWork ends the work at once (the agent died, panicked, got another order, or the creature
 * broke out): the creature is released with no feeling and no energy is gathered. A tool creature
 * is not worked on but used (InitKitUseAction): the agent enters and takes the kit up.
 */
using System.Collections.Generic;
using UnityEngine;

public class UseSkill
{
    /// <summary>
    /// Seconds one tick takes for an agent of work speed 0; speed shortens it (see secondsPerTick).
    /// </summary>
    public const float baseTickTime = 1.5f;

    /// <summary>
    /// The success chance never rises above this.
    /// </summary>
    public const float maxSuccessProb = 0.95f;

    /// <summary>
    /// Energy one filled box gives.
    /// </summary>
    public const float energyPerBox = 1f;

    /// <summary>
    /// Experience one filled box gives toward the stat of the work type, per risk level (ZAYIN 1 to
    /// ALEPH 5).
    /// </summary>
    public const float expPerBox = 0.1f;

    public AgentModel agent;
    public CreatureModel targetCreature;
    public IsolateRoom room;
    public SkillTypeInfo skillTypeInfo;

    /// <summary>
    /// True once the agent stands in the room and the work has begun.
    /// </summary>
    public bool creatureFaced;

    /// <summary>
    /// Seconds since the work began in the room.
    /// </summary>
    public float elapsedTime;

    /// <summary>
    /// Ticks done so far; during a tick's check it is that tick's number, from 1.
    /// </summary>
    public int workCount;

    /// <summary>
    /// The boxes of the creature: the number of ticks of the work.
    /// </summary>
    public int maxCubeCount;

    public int successCount;
    public int failCount;

    /// <summary>
    /// Energy gathered by this work so far.
    /// </summary>
    public float energy;

    private bool _paused;
    private bool _goalCompleted;
    private bool _finished;
    private float _tickTimer;

    public UseSkill(SkillTypeInfo skillTypeInfo, AgentModel agent, CreatureModel creature)
    {
        this.skillTypeInfo = skillTypeInfo;
        this.agent = agent;
        targetCreature = creature;
        room = creature.Unit == null ? null : creature.Unit.room;
        maxCubeCount = creature.metaInfo.feelingStateCubeBounds == null ? 0 : creature.metaInfo.feelingStateCubeBounds.GetLastBound();
    }

    /// <summary>
    /// Orders agent to work on creature with skill: the agent walks there and works. Null when
    /// the order cannot be given: the agent is out of control or the creature is not workable or
    /// another agent is already on it. The creature may put another work type in place of the
    /// chosen one (HasUniqueWorkSelect).
    /// </summary>
    public static UseSkill InitUseSkillAction(SkillTypeInfo skill, AgentModel agent, CreatureModel creature)
    {
        if (skill == null || agent == null || creature == null || agent.IsDead() || !agent.CheckWorkCommand())
        {
            return null;
        }
        if (!creature.script.IsWorkable() || IsWorkReserved(creature, agent))
        {
            return null;
        }
        int unique = creature.script.HasUniqueWorkSelect((int)skill.id);
        if (unique >= 0 && unique != skill.id)
        {
            SkillTypeInfo replaced = SkillTypeList.instance.GetData(unique);
            if (replaced != null)
            {
                skill = replaced;
            }
        }
        return Order(new UseSkill(skill, agent, creature));
    }

    /// <summary>
    /// Orders agent to take up a tool creature: it walks into the room and uses the kit (an EQUIP
    /// kit goes with it until it is given back). Null when the tool is taken or the agent already
    /// carries one.
    /// </summary>
    public static UseSkill InitKitUseAction(AgentModel agent, CreatureModel creature)
    {
        if (agent == null || creature == null || agent.IsDead() || !agent.CheckWorkCommand())
        {
            return null;
        }
        if (creature.metaInfo.creatureWorkType != CreatureWorkType.KIT || creature.kitEquipOwner != null
            || agent.Equipment.kitCreature != null || IsWorkReserved(creature, agent))
        {
            return null;
        }
        return Order(new UseSkill(null, agent, creature));
    }

    private static UseSkill Order(UseSkill skill)
    {
        // The command goes first: it ends the agent's former work, which clears currentSkill.
        skill.agent.SetAgentCommand(new ManageCreatureAgentCommand(skill));
        skill.agent.currentSkill = skill;
        skill.agent.target = skill.targetCreature;
        return skill;
    }

    /// <summary>
    /// True when an agent other than except is working on creature or on the way to it.
    /// </summary>
    public static bool IsWorkReserved(CreatureModel creature, AgentModel except)
    {
        if (creature.currentSkill != null && creature.currentSkill.agent != except)
        {
            return true;
        }
        foreach (AgentModel other in AgentManager.instance.GetAgentList())
        {
            if (other != except && other.currentSkill != null && other.currentSkill.targetCreature == creature)
            {
                return true;
            }
        }
        return false;
    }

    public bool IsFinished()
    {
        return _finished;
    }

    public int GetSuccessCubeCount()
    {
        return successCount;
    }

    /// <summary>
    /// The feeling the boxes filled so far would leave.
    /// </summary>
    public CreatureFeelingState GetCurrentFeelingState()
    {
        if (targetCreature.metaInfo.feelingStateCubeBounds == null)
        {
            return CreatureFeelingState.NONE;
        }
        return targetCreature.metaInfo.feelingStateCubeBounds.CalculateFeelingState(successCount);
    }

    /// <summary>
    /// Seconds between two ticks: baseTickTime shortened by the agent's work speed, the
    /// creature's observation speed bonus and the gear's box speed (each in percent).
    /// </summary>
    public float secondsPerTick
    {
        get
        {
            int speed = agent.workSpeed + targetCreature.metaInfo.observeBonus.GetSpeedBonus(targetCreature.GetObservationLevel());
            foreach (EquipmentModel gear in GetGear())
            {
                speed += gear.script.GetBonus(agent).cubeSpeed;
            }
            return baseTickTime * 100f / Mathf.Max(10f, 100f + speed);
        }
    }

    /// <summary>
    /// The chance of one tick's success, 0 to maxSuccessProb: the creature's chance for the work
    /// type at the agent's level in the stat of that type, plus the observation, creature, gear
    /// and stat-buf bonuses (percent) and the department's researches (a fraction), less the
    /// overload's reduction, then as the creature's script turns it.
    /// </summary>
    public float GetWorkSuccessProb()
    {
        RwbpType type = skillTypeInfo.rwbpType;
        float prob = targetCreature.metaInfo.workProbTable.GetWorkProb(type, GetAgentStatLevel(type));
        int bonus = targetCreature.metaInfo.observeBonus.GetProbBonus(targetCreature.GetObservationLevel());
        bonus += targetCreature.script.OnBonusWorkProb();
        bonus -= targetCreature.probReduction;
        foreach (UnitBuf buf in agent.GetUnitBufList())
        {
            UnitStatBuf statBuf = buf as UnitStatBuf;
            if (statBuf != null)
            {
                bonus += statBuf.workProb;
            }
        }
        prob += bonus / 100f + agent.GetResearchBonus(b => b.workProb);
        foreach (EquipmentModel gear in GetGear())
        {
            prob += (gear.script.GetBonus(agent).workProb + gear.script.GetWorkProbSpecialBonus(agent, skillTypeInfo)) / 100f;
        }
        prob = targetCreature.script.TranformWorkProb(prob);
        return Mathf.Clamp(prob, 0f, maxSuccessProb);
    }

    /// <summary>
    /// The agent's level in the stat of a work type: R fortitude, W prudence, B temperance, P
    /// justice; any other type takes the agent's level.
    /// </summary>
    private int GetAgentStatLevel(RwbpType type)
    {
        switch (type)
        {
            case RwbpType.R:
                return agent.fortitudeLevel;
            case RwbpType.W:
                return agent.prudenceLevel;
            case RwbpType.B:
                return agent.temperanceLevel;
            case RwbpType.P:
                return agent.justiceLevel;
            default:
                return agent.level;
        }
    }

    private List<EquipmentModel> GetGear()
    {
        return agent.Equipment.GetAll().FindAll(g => g.script != null);
    }

    #region process

    /// <summary>
    /// A kit use (InitKitUseAction) has no work type.
    /// </summary>
    public bool IsKitUse()
    {
        return skillTypeInfo == null;
    }

    /// <summary>
    /// The agent has reached the room: the work begins, or the kit is used at once.
    /// </summary>
    public void OnEnterRoom()
    {
        if (_finished || creatureFaced)
        {
            return;
        }
        creatureFaced = true;
        if (IsKitUse())
        {
            UseKit();
            return;
        }
        elapsedTime = 0f;
        _tickTimer = 0f;
        if (room != null && room.ProgressBar != null)
        {
            room.ProgressBar.SetVisible(true);
        }
        targetCreature.StartWork(this);
        CreatureModel kit = agent.Equipment.kitCreature;
        if (kit != null && kit.script != null && kit.script.kitEvent != null)
        {
            kit.script.kitEvent.OnEnterRoom(agent, this);
        }
        targetCreature.ShowNarrationText("start", agent.name);
    }

    private void UseKit()
    {
        _finished = true;
        if (targetCreature.metaInfo.creatureKitType == CreatureKitType.EQUIP)
        {
            agent.Equipment.kitCreature = targetCreature;
            targetCreature.kitEquipOwner = agent;
        }
        targetCreature.observeInfo.totalKitUseCount++;
        if (targetCreature.script.kitEvent != null)
        {
            targetCreature.script.kitEvent.OnUseKit(agent);
        }
        Close();
    }

    /// <summary>
    /// One fixed update of the work in the room: time passes, and each secondsPerTick one tick.
    /// </summary>
    public void OnFixedUpdate()
    {
        if (_finished || !creatureFaced)
        {
            return;
        }
        elapsedTime += Time.deltaTime;
        if (_paused)
        {
            return;
        }
        if (_goalCompleted)
        {
            FinishWork();
            return;
        }
        _tickTimer += Time.deltaTime;
        if (_tickTimer < secondsPerTick)
        {
            return;
        }
        _tickTimer = 0f;
        ProcessWorkTick();
        if (_finished)
        {
            return;
        }
        if (workCount >= maxCubeCount)
        {
            _goalCompleted = true;
            targetCreature.script.OnSkillGoalComplete(this);
            if (!_paused && !_finished)
            {
                FinishWork();
            }
        }
    }

    /// <summary>
    /// One tick: the creature may force the result, else a roll against the success chance.
    /// </summary>
    private void ProcessWorkTick()
    {
        workCount++;
        bool success;
        if (targetCreature.script.ForcelySuccess(this))
        {
            success = true;
        }
        else if (targetCreature.script.ForcelyFail(this))
        {
            success = false;
        }
        else
        {
            success = Random.value < GetWorkSuccessProb();
        }
        if (success)
        {
            successCount++;
            energy += energyPerBox * (1f + agent.GetResearchBonus(b => b.workEnergy));
        }
        else
        {
            failCount++;
        }
        ProgressBar bar = room == null ? null : room.ProgressBar;
        if (bar != null && bar.barUnit != null && bar.failUnit != null)
        {
            bar.AddBar(success);
        }
        Notice.instance.Send(NoticeName.OnProcessWorkTick, this, success);
        if (!success)
        {
            GiveWorkDamage();
        }
    }

    /// <summary>
    /// A failed tick hurts the agent by the creature's work damage; a hurt that kills it or
    /// empties its mind cancels the work.
    /// </summary>
    private void GiveWorkDamage()
    {
        DamageInfo damage = targetCreature.metaInfo.workDamage;
        if (damage == null)
        {
            return;
        }
        damage = damage.Copy();
        agent.TakeDamage(targetCreature, damage);
        if (room != null)
        {
            room.OnDamageInvoked(damage);
        }
    }

    /// <summary>
    /// Stops the ticks until ResumeWorking; the time in the room still runs.
    /// </summary>
    public void PauseWorking()
    {
        _paused = true;
    }

    public void ResumeWorking()
    {
        _paused = false;
    }

    /// <summary>
    /// Every box is done: the result goes to the creature, the energy and the experience are
    /// counted, and the creature is released.
    /// </summary>
    private void FinishWork()
    {
        if (_finished)
        {
            return;
        }
        _finished = true;
        targetCreature.FinishWork(this, successCount);
        EnergyModel.instance.AddEnergy(energy);
        GiveExperience();
        Close();
    }

    private void GiveExperience()
    {
        float exp = successCount * expPerBox * ((int)targetCreature.metaInfo.GetRiskLevel() + 1);
        switch (skillTypeInfo.rwbpType)
        {
            case RwbpType.R:
                agent.primaryStatExp.hp += exp;
                break;
            case RwbpType.W:
                agent.primaryStatExp.mental += exp;
                break;
            case RwbpType.B:
                agent.primaryStatExp.work += exp;
                break;
            case RwbpType.P:
                agent.primaryStatExp.battle += exp;
                break;
        }
    }

    /// <summary>
    /// Ends the work at once. A work begun in the room releases the creature with no feeling and
    /// no energy; one not yet begun only frees the agent.
    /// </summary>
    public void CancelWork()
    {
        if (_finished)
        {
            return;
        }
        _finished = true;
        if (creatureFaced)
        {
            targetCreature.feelingState = CreatureFeelingState.NONE;
        }
        Close();
    }

    /// <summary>
    /// Releases the creature (when the work had begun) and the agent.
    /// </summary>
    private void Close()
    {
        if (room != null && room.ProgressBar != null)
        {
            room.ProgressBar.SetVisible(false);
        }
        if (creatureFaced && targetCreature.currentSkill == this)
        {
            targetCreature.ReleaseWork(this);
        }
        if (agent.currentSkill == this)
        {
            agent.currentSkill = null;
        }
        if (agent.target == targetCreature)
        {
            agent.target = null;
        }
    }

    #endregion
}
