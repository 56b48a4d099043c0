/*
 * An agent: a worker the player hires, deploys to a department and sends to work on creatures or
 * to suppress them. Its four primary stats (primaryStat: fortitude R, prudence W, temperance B,
 * justice P) plus its title bonus and its stat bufs make its stats; each stat gives a level of 1
 * to 5, and the agent's level is the mean of the four. Fortitude gives the agent's hp and
 * prudence its mind. Experience gathered in a day (primaryStatExp) grows the stats at the day's
 * end, one point per whole point of experience.
 *
 * The agent's state (GetState) tells what it is doing: working (a work order or a current work),
 * suppressing, out of control or idle. The command window asks CheckWorkCommand and
 * CheckSuppressCommand before giving orders; creatures may put their own checks there.
 */
using System.Collections.Generic;
using UnityEngine;

public class AgentModel : WorkerModel
{
    public delegate bool CheckCommandState();

    /// <summary>
    /// The random stat levels (0 to 2) an agent was hired with, for its description.
    /// </summary>
    public class StatLevelSetting
    {
        public int hp;
        public int mental;
        public int movementSpeed;
        public int workSpeed;
    }

    /// <summary>
    /// Stat values at which a stat reaches levels 2, 3, 4 and 5.
    /// </summary>
    private static readonly int[] statLevelBounds = { 30, 45, 65, 85 };
    private static readonly string[] gradeTexts = { "I", "II", "III", "IV", "V" };

    public AgentName _agentName;
    public string gender = "Male";

    public WorkerPrimaryStat primaryStat = new WorkerPrimaryStat();
    public WorkerPrimaryStatExp primaryStatExp = new WorkerPrimaryStatExp();
    public WorkerPrimaryStatBonus titleBonus = new WorkerPrimaryStatBonus();

    public AgentHistory history = new AgentHistory();

    /// <summary>
    /// The days the agent has served in a row in its department.
    /// </summary>
    public int continuousServiceDay;

    public StatLevelSetting levelSetting = new StatLevelSetting();
    public string[] randomOverlay = new string[4];
    public string[] randomLevel = new string[4];

    public Sprite hairSprite;
    public SpriteInfo tempHairSpriteInfo = new SpriteInfo(string.Empty, null);
    public SpriteInfo tempFaceSpriteInfo = new SpriteInfo(string.Empty, null);

    /// <summary>
    /// True once the agent stands on the map for the day.
    /// </summary>
    public bool activated;
    public bool uiActivated = true;

    public bool counterAttackEnabled = true;
    public bool cannotBeAttackTargetable;

    /// <summary>
    /// Multipliers put on the armour's defence.
    /// </summary>
    public DefenseInfo additionalDef = new DefenseInfo();

    /// <summary>
    /// The kind of panic the agent will have; N lets its stats decide.
    /// </summary>
    public RwbpType forcelyPanicType = RwbpType.N;

    public UseSkill currentSkill;

    /// <summary>
    /// The creature the agent was ordered to work on.
    /// </summary>
    public UnitModel target;

    /// <summary>
    /// The creature script told of the animation events of the agent's view while it handles the
    /// agent (its AgentAnimCalled).
    /// </summary>
    public CreatureBase animationMessageRecevied;

    private AgentAIState _state = AgentAIState.IDLE;
    private AgentUnit _unit;
    private List<long> _specialSkills = new List<long>();
    private CheckCommandState _workCommandCheck = DummyCheckCommand;
    private CheckCommandState _suppressCommandCheck = DummyCheckCommand;

    public AgentModel(long instanceId)
    {
        this.instanceId = instanceId;
        baseMaxHp = 0;
        baseMaxMental = 0;
    }

    #region Stats

    /// <summary>
    /// The sum of the primary stats of the agent's stat bufs.
    /// </summary>
    public WorkerPrimaryStatBonus GetPrimaryStatBuf()
    {
        WorkerPrimaryStatBonus result = new WorkerPrimaryStatBonus();
        foreach (UnitBuf buf in _bufList)
        {
            UnitStatBuf statBuf = buf as UnitStatBuf;
            if (statBuf != null && statBuf.primaryStat != null)
            {
                result.hp += statBuf.primaryStat.hp;
                result.mental += statBuf.primaryStat.mental;
                result.work += statBuf.primaryStat.work;
                result.battle += statBuf.primaryStat.battle;
            }
        }
        return result;
    }

    public int fortitudeStat
    {
        get { return primaryStat.hp + titleBonus.hp + GetPrimaryStatBuf().hp; }
    }

    public int prudenceStat
    {
        get { return primaryStat.mental + titleBonus.mental + GetPrimaryStatBuf().mental; }
    }

    public int temperanceStat
    {
        get { return primaryStat.work + titleBonus.work + GetPrimaryStatBuf().work; }
    }

    public int justiceStat
    {
        get { return primaryStat.battle + titleBonus.battle + GetPrimaryStatBuf().battle; }
    }

    /// <summary>
    /// The red stat: fortitude.
    /// </summary>
    public int Rstat
    {
        get { return fortitudeLevel; }
    }

    public int fortitudeLevel
    {
        get { return CalculateStatLevel(fortitudeStat); }
    }

    public override int prudenceLevel
    {
        get { return CalculateStatLevel(prudenceStat); }
    }

    public override int temperanceLevel
    {
        get { return CalculateStatLevel(temperanceStat); }
    }

    public int justiceLevel
    {
        get { return CalculateStatLevel(justiceStat); }
    }

    /// <summary>
    /// The levels of the agent's own stats, without title or bufs.
    /// </summary>
    public int originFortitudeLevel
    {
        get { return CalculateStatLevel(primaryStat.hp); }
    }

    public int originPrudenceLevel
    {
        get { return CalculateStatLevel(primaryStat.mental); }
    }

    public int originTemperanceLevel
    {
        get { return CalculateStatLevel(primaryStat.work); }
    }

    public int originJusticeLevel
    {
        get { return CalculateStatLevel(primaryStat.battle); }
    }

    /// <summary>
    /// The agent's level, 1 to 5: the mean of its four stat levels, rounded down.
    /// </summary>
    public int level
    {
        get { return Mathf.Clamp((fortitudeLevel + prudenceLevel + temperanceLevel + justiceLevel) / 4, 1, 5); }
    }

    /// <summary>
    /// The speed of work: temperance, the work bonus of the stat bufs and the department's
    /// researches (percent).
    /// </summary>
    public int workSpeed
    {
        get { return temperanceStat + GetStatBufList(b => b.cubeSpeed) + Mathf.RoundToInt(GetResearchBonus(b => b.workSpeed) * 100f); }
    }

    public static int CalculateStatLevel(int stat)
    {
        int result = 1;
        foreach (int bound in statLevelBounds)
        {
            if (stat >= bound)
            {
                result++;
            }
        }
        return result;
    }

    public override int maxHp
    {
        get { return base.maxHp + fortitudeStat + (int)GetResearchBonus(b => b.hp); }
    }

    public override int maxMental
    {
        get { return base.maxMental + prudenceStat + (int)GetResearchBonus(b => b.mental); }
    }

    /// <summary>
    /// The walking speed, raised by the department's researches (a fraction: 0.1 is 10% faster).
    /// </summary>
    public override float movement
    {
        get { return base.movement * (1f + GetResearchBonus(b => b.movement)); }
    }

    /// <summary>
    /// Taken off each red hit: raised by the department's researches.
    /// </summary>
    public override float physicalDefense
    {
        get { return base.physicalDefense + GetResearchBonus(b => b.physicalDefense); }
    }

    /// <summary>
    /// The stat bonus (agentStatBonus) of the researches done by the agent's department.
    /// </summary>
    public float GetResearchBonus(System.Func<ResearchUnitStatUpgrade, float> stat)
    {
        Sefira sefira = GetCurrentSefira();
        List<ResearchItemTypeInfo> infos = sefira == null ? null : ResearchItemTypeList.instance.GetDataBySefira(sefira.indexString);
        float bonus = 0f;
        if (infos != null)
        {
            foreach (ResearchItemTypeInfo info in infos)
            {
                if (info.upgradeInfo.agentStatBonus != null && new ResearchItemModel(info).IsResearched)
                {
                    bonus += stat(info.upgradeInfo.agentStatBonus);
                }
            }
        }
        return bonus;
    }

    public override DefenseInfo defense
    {
        get
        {
            DefenseInfo result = _equipment.armor != null ? _equipment.armor.script.GetDefense(this) : base.defense.Copy();
            result.R *= additionalDef.R;
            result.W *= additionalDef.W;
            result.B *= additionalDef.B;
            result.P *= additionalDef.P;
            return result;
        }
    }

    public override int GetRiskLevel()
    {
        return level;
    }

    protected override int GetEncounterLevel()
    {
        return prudenceLevel;
    }

    /// <summary>
    /// The grade shown for an agent level: I to V.
    /// </summary>
    public static string GetLevelGradeText(int level)
    {
        return gradeTexts[Mathf.Clamp(level, 1, 5) - 1];
    }

    public static string GetLevelGradeText(AgentModel agent)
    {
        return GetLevelGradeText(agent.level);
    }

    public static PersonalityType GetPersonalityType(int index)
    {
        return (PersonalityType)Mathf.Clamp(index, 0, 3);
    }

    /// <summary>
    /// The icon of a kind of work: the work type's id.
    /// </summary>
    public static int GetWorkIconId(SkillTypeInfo info)
    {
        return info == null ? 0 : (int)info.id;
    }

    /// <summary>
    /// The badge for days served in a row: 1 below 5 days, then one more for each 5 days, up to 4.
    /// </summary>
    public int GetContinuousServiceLevel()
    {
        return Mathf.Clamp(1 + continuousServiceDay / 5, 1, 4);
    }

    /// <summary>
    /// The agent's title: its grade and name.
    /// </summary>
    public string GetTitle()
    {
        return GetLevelGradeText(level);
    }

    /// <summary>
    /// The day's experience becomes stats (one point per whole point) and starts again.
    /// </summary>
    public void UpdatePrimaryStat()
    {
        primaryStat.hp += (int)primaryStatExp.hp;
        primaryStat.mental += (int)primaryStatExp.mental;
        primaryStat.work += (int)primaryStatExp.work;
        primaryStat.battle += (int)primaryStatExp.battle;
        primaryStatExp.Init();
    }

    #endregion

    #region Department and view

    public override void SetCurrentSefira(string sefira)
    {
        string old = currentSefira;
        base.SetCurrentSefira(sefira);
        if (old != currentSefira)
        {
            continuousServiceDay = 0;
        }
    }

    public AgentUnit GetUnit()
    {
        return _unit;
    }

    public void SetUnit(AgentUnit unit)
    {
        _unit = unit;
        SetWorkerUnit(unit);
    }

    #endregion

    #region Gear and skills

    public void SetArmor(ArmorModel armor)
    {
        if (_equipment.armor != null)
        {
            _equipment.armor.OnRelease();
        }
        _equipment.armor = armor;
        if (armor != null)
        {
            armor.OnEquip(this);
        }
    }

    public void AttachEGOgift(EGOgiftModel gift)
    {
        if (gift == null)
        {
            return;
        }
        if (_equipment.gifts == null)
        {
            _equipment.gifts = new UnitEGOgiftSpace();
        }
        gift.owner = this;
        if (!_equipment.gifts.AttachGift(gift))
        {
            gift.owner = null;
        }
        else if (GetUnit() != null)
        {
            GetUnit().SetGiftModel(gift, _equipment.gifts.GetDisplayState(gift));
        }
    }

    public void AddSpecialSkill(long skillId)
    {
        if (!_specialSkills.Contains(skillId))
        {
            _specialSkills.Add(skillId);
        }
    }

    public bool HasSkill(long skillId)
    {
        return _specialSkills.Contains(skillId);
    }

    public void RemoveSkill(long skillId)
    {
        _specialSkills.Remove(skillId);
    }

    /// <summary>
    /// A worn tool creature hears each step it is worn, and its record counts the time.
    /// </summary>
    public override void OnFixedUpdate()
    {
        base.OnFixedUpdate();
        CreatureModel kit = _equipment.kitCreature;
        if (kit != null && !IsDead() && kit.script != null && kit.script.kitEvent != null)
        {
            kit.observeInfo.totalKitUseTime += Time.deltaTime;
            kit.script.kitEvent.OnFixedUpdateInKitEquip(this);
        }
    }

    public override void ReleaseKitCreature(bool stageEnd)
    {
        if (_equipment.kitCreature != null && _equipment.kitCreature.script != null)
        {
            _equipment.kitCreature.script.kitEvent.OnReleaseKitEquip(this, stageEnd);
        }
        if (_equipment.kitCreature != null)
        {
            _equipment.kitCreature.kitEquipOwner = null;
        }
        base.ReleaseKitCreature(stageEnd);
    }

    /// <summary>
    /// Sends the agent to give its worn tool back: it walks to the tool's room and leaves it there.
    /// </summary>
    public void ReturnKitCreature()
    {
        // The command goes first: the old command's end would reset the state set here.
        SetAgentCommand(new ReturnKitCreatureCommand());
        _state = AgentAIState.RETURN_CREATURE;
    }

    public void FinishReturnKitCreature()
    {
        if (_state == AgentAIState.RETURN_CREATURE)
        {
            _state = AgentAIState.IDLE;
        }
    }

    #endregion

    #region State and orders

    /// <summary>
    /// What the agent does now: out of control (panic, a creature's hold, lost control), at work
    /// (it has a current work), or its last order.
    /// </summary>
    public AgentAIState GetState()
    {
        if (CannotControll())
        {
            return AgentAIState.CANNOT_CONTROLL;
        }
        if (currentSkill != null)
        {
            return AgentAIState.MANAGE;
        }
        return _state;
    }

    /// <summary>
    /// True while the agent is at work or on its way to it.
    /// </summary>
    public bool canCancelCurrentWork
    {
        get { return GetState() == AgentAIState.MANAGE; }
    }

    public static bool DummyCheckCommand()
    {
        return true;
    }

    public void SetWorkCommandCheckEvnet(CheckCommandState check)
    {
        _workCommandCheck = check ?? DummyCheckCommand;
    }

    public void SetSuppressCommandCheckEvent(CheckCommandState check)
    {
        _suppressCommandCheck = check ?? DummyCheckCommand;
    }

    /// <summary>
    /// Whether the agent may be sent to work now.
    /// </summary>
    public bool CheckWorkCommand()
    {
        return !CannotControll() && _workCommandCheck();
    }

    /// <summary>
    /// Whether the agent may be sent to suppress now.
    /// </summary>
    public bool CheckSuppressCommand()
    {
        return !CannotControll() && _suppressCommandCheck();
    }

    /// <summary>
    /// Sends the agent to suppress target: a creature, a worker out of its mind or an object.
    /// </summary>
    public void Suppress(UnitModel target, bool fromPlayer)
    {
        if (target == null || (fromPlayer && !CheckSuppressCommand()))
        {
            return;
        }
        // The command goes first: the old command's end would reset the state set here.
        SetAgentCommand(new SuppressWorkerCommand(target));
        if (target is WorkerModel)
        {
            _state = AgentAIState.SUPPRESS_WORKER;
        }
        else if (target is CreatureModel)
        {
            _state = AgentAIState.SUPPRESS_CREATURE;
        }
        else
        {
            _state = AgentAIState.SUPPRESS_OBJECT;
        }
    }

    public bool IsSuppressing()
    {
        return _state == AgentAIState.SUPPRESS_CREATURE || _state == AgentAIState.SUPPRESS_WORKER || _state == AgentAIState.SUPPRESS_OBJECT;
    }

    /// <summary>
    /// Called when the suppress command ends.
    /// </summary>
    public void FinishSuppress()
    {
        if (IsSuppressing())
        {
            _state = AgentAIState.IDLE;
        }
    }

    public void ForcelyCancelSuppress()
    {
        if (IsSuppressing())
        {
            StopAction();
            _state = AgentAIState.IDLE;
        }
    }

    /// <summary>
    /// Ends the agent's work at once.
    /// </summary>
    public void ForcelyCancelWork()
    {
        if (currentSkill != null)
        {
            currentSkill.CancelWork();
        }
        if (_state == AgentAIState.MANAGE)
        {
            _state = AgentAIState.IDLE;
        }
    }

    /// <summary>
    /// A panicking agent goes after target; it holds its place until the chase moves it.
    /// </summary>
    public void PursueAgent(UnitModel target)
    {
        SetAgentCommand(new PanicPursueWorkerCommand(target));
        movableNode.Halt();
        _state = AgentAIState.PANIC_VIOLENCE;
    }

    public void FinishPursueAgent()
    {
        if (_state == AgentAIState.PANIC_VIOLENCE)
        {
            _state = AgentAIState.IDLE;
        }
    }

    #endregion

    #region Panic and death

    /// <summary>
    /// Starts the panic of the given kind, as the panic data's entry of that kind builds it
    /// (R violence, W the suicide executor, B roaming, P opening containment rooms).
    /// </summary>
    public void ForcelyPanic(RwbpType type)
    {
        if (!IsPanic())
        {
            Panic();
            if (!IsPanic())
            {
                return;
            }
        }
        // The panic data's entry of the kind names the panic action built for it.
        CurrentPanicAction = PanicDataList.instance.GetPanicData(type.ToString()).BuildPanicAction(this);
        forcelyPanicType = RwbpType.N;
    }

    /// <summary>
    /// The agent's panic after PanicReady: the forced kind, else the kind of its highest stat.
    /// </summary>
    public override void PanicReadyComplete()
    {
        ForcelyPanic(forcelyPanicType != RwbpType.N ? forcelyPanicType : GetHighestStatType());
    }

    private RwbpType GetHighestStatType()
    {
        RwbpType result = RwbpType.R;
        int best = fortitudeStat;
        if (prudenceStat > best)
        {
            best = prudenceStat;
            result = RwbpType.W;
        }
        if (temperanceStat > best)
        {
            best = temperanceStat;
            result = RwbpType.B;
        }
        if (justiceStat > best)
        {
            result = RwbpType.P;
        }
        return result;
    }

    protected override void OnPanicStarted()
    {
        if (currentSkill != null)
        {
            currentSkill.CancelWork();
        }
        _state = AgentAIState.IDLE;
        Notice.instance.Send(NoticeName.OnAgentPanic, this);
    }

    public override void StopPanic()
    {
        if (!IsPanic())
        {
            return;
        }
        base.StopPanic();
        _state = AgentAIState.IDLE;
        Notice.instance.Send(NoticeName.OnAgentPanicReturn, this);
    }

    /// <summary>
    /// Not targetable while dead, invincible, hidden from attacks or not on the map.
    /// </summary>
    public override bool IsAttackTargetable()
    {
        return base.IsAttackTargetable() && !cannotBeAttackTargetable && activated;
    }

    protected override void OnDead()
    {
        if (currentSkill != null)
        {
            currentSkill.CancelWork();
        }
        ReleaseKitCreature(false);
        activated = false;
        Sefira sefira = GetCurrentSefira();
        if (sefira != null)
        {
            sefira.RemoveAgent(this);
        }
        Notice.instance.Send(NoticeName.OnAgentDead, this);
    }

    #endregion

    #region Day

    /// <summary>
    /// The start of a day: a deployed, living agent stands in its department with a full body and
    /// mind, and its gear hears the start.
    /// </summary>
    public void OnStageStart()
    {
        hp = maxHp;
        mental = maxMental;
        _state = AgentAIState.IDLE;
        activated = !IsDead() && GetCurrentSefira() != null;
        movableNode.SetActive(activated);
        foreach (EquipmentModel equipment in _equipment.GetAll())
        {
            equipment.script.OnStageStart();
        }
    }

    /// <summary>
    /// The end of a day: the day's experience grows the stats, and a day of service counts.
    /// </summary>
    public override void OnStageRelease()
    {
        base.OnStageRelease();
        currentSkill = null;
        target = null;
        _state = AgentAIState.IDLE;
        activated = false;
        movableNode.SetActive(false);
        if (!IsDead())
        {
            UpdatePrimaryStat();
            if (GetCurrentSefira() != null)
            {
                continuousServiceDay++;
            }
        }
    }

    #endregion

    #region Save

    public Dictionary<string, object> GetSaveData()
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("instanceId", instanceId);
        dic.Add("name", name);
        if (_agentName != null)
        {
            dic.Add("agentName", _agentName.GetSaveData());
        }
        dic.Add("gender", gender);
        dic.Add("sefira", currentSefira);
        dic.Add("hp", primaryStat.hp);
        dic.Add("mental", primaryStat.mental);
        dic.Add("work", primaryStat.work);
        dic.Add("battle", primaryStat.battle);
        dic.Add("continuousServiceDay", continuousServiceDay);
        dic.Add("suppressCount", history.suppressCount);
        return dic;
    }

    public void LoadData(Dictionary<string, object> dic)
    {
        GameUtil.TryGetValue<long>(dic, "instanceId", ref instanceId);
        GameUtil.TryGetValue<string>(dic, "name", ref name);
        Dictionary<string, object> nameData = null;
        if (GameUtil.TryGetValue<Dictionary<string, object>>(dic, "agentName", ref nameData))
        {
            _agentName = new AgentName(0);
            _agentName.LoadData(nameData);
            if (!_agentName.isCustom)
            {
                // A listed name is rebuilt from its id; the saved text stays in name if the list
                // is not there.
                try
                {
                    _agentName = AgentNameList.instance.GetNameByInfo(_agentName.id) ?? _agentName;
                }
                catch (System.Exception e)
                {
                    Debug.LogWarning("[AgentModel] name " + _agentName.id + " not found: " + e.Message);
                }
            }
        }
        GameUtil.TryGetValue<string>(dic, "gender", ref gender);
        string sefira = string.Empty;
        GameUtil.TryGetValue<string>(dic, "sefira", ref sefira);
        SetCurrentSefira(sefira);
        GameUtil.TryGetValue<int>(dic, "hp", ref primaryStat.hp);
        GameUtil.TryGetValue<int>(dic, "mental", ref primaryStat.mental);
        GameUtil.TryGetValue<int>(dic, "work", ref primaryStat.work);
        GameUtil.TryGetValue<int>(dic, "battle", ref primaryStat.battle);
        GameUtil.TryGetValue<int>(dic, "continuousServiceDay", ref continuousServiceDay);
        GameUtil.TryGetValue<int>(dic, "suppressCount", ref history.suppressCount);
        hp = maxHp;
        mental = maxMental;
    }

    #endregion

    /// <summary>
    /// The black stat: temperance (as Rstat is the red one).
    /// </summary>
    public int Bstat
    {
        get { return temperanceLevel; }
    }
}
