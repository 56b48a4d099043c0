/*
 * One creature of the facility: its data (metaInfo), its script, its containment room and the
 * state it is in. CreatureManager makes it (metadata, script, room), and the model calls the
 * script's hooks as things happen:
 *   - OnStageStart / OnStageEnd / OnStageRelease: the day begins, is cleared, is torn down;
 *   - OnFixedUpdate each fixed step: commands, movement, the script's OnFixedUpdate, UniqueEscape
 *     while escaped, OnFixedUpdateInSkill while worked on, and the timers below;
 *   - work (StartWork, FinishWork, ReleaseWork, called by the work process): OnEnterRoom,
 *     OnFinishWork and OnWorkClosed, OnReleaseWork, and OnWorkCoolTimeEnd when the cool time ends;
 *   - the qliphoth counter: AddedQliphothCounter, ReducedQliphothCounter, and
 *     ActivateQliphothCounter when it reaches zero;
 *   - combat: CanTakeDamage and OnTakeDamage on each hit; at no hp while escaped it is suppressed
 *     (OnSuppressed, OnAfterSuppressed), and after suppressReturnTimer it is back in its room
 *     (OnReturn).
 */
using System.Collections.Generic;
using UnityEngine;

public class CreatureModel : UnitModel
{
    /// <summary>
    /// The observation regions of a creature's record: basic data first, then defence, the four
    /// work results and the escape record.
    /// </summary>
    public static string[] regionName = new string[] { "stat", "defense", "work_r", "work_w", "work_b", "work_p", "escape" };

    /// <summary>
    /// The regions of the care notes.
    /// </summary>
    public static string[] careTakingRegion = new string[] { "care_0", "care_1", "care_2", "care_3", "care_4", "care_5", "care_6" };

    /// <summary>
    /// Seconds a creature rests after a work before it can be worked on again.
    /// </summary>
    public const float workCoolTime = 10f;

    /// <summary>
    /// Seconds a suppressed creature lies down before it is back in its room.
    /// </summary>
    public const float suppressReturnTime = 5f;

    /// <summary>
    /// Works a creature takes in one day where a department counts them.
    /// </summary>
    public const int defaultMaxWorkCount = 5;

    public long metadataId;
    public CreatureTypeInfo metaInfo;
    public CreatureBase script;
    public CreatureObserveInfoModel observeInfo;
    public CreatureState state = CreatureState.WAIT;

    public Sefira sefira;
    public string sefiraNum;
    /// <summary>
    /// The department of the creature's room; sefira follows an escaped creature.
    /// </summary>
    public Sefira sefiraOrigin;

    public MapNode roomNode;
    public MapNode entryNode;
    public MapNode workspaceNode;
    public MapNode customNode;

    public CreatureUnit pr;
    public AnimMessageBuffer tempAnim;
    protected CreatureCommandQueue commandQueue;

    public UseSkill currentSkill;
    public AgentModel kitEquipOwner;

    public CreatureFeelingState feelingState = CreatureFeelingState.NONE;
    public float feelingStateRemainTime;

    public bool isOverloaded;
    public int overloadLevel;
    public float overloadTimer;
    public OverloadType overloadType = OverloadType.DEFAULT;

    /// <summary>
    /// Percent taken off every work's success chance while an overload of another type than
    /// DEFAULT lasts.
    /// </summary>
    public int probReduction;

    public float suppressReturnTimer;
    public float movementScale = 1f;
    public int workCount;
    public int maxWorkCount = defaultMaxWorkCount;

    public List<WorkerModel> encounteredWorker = new List<WorkerModel>();
    public List<string> narrationList = new List<string>();

    protected List<ChildCreatureModel> childs = new List<ChildCreatureModel>();
    private int _qliphothCounter;
    private bool _factionForced;

    public CreatureModel(long instanceId)
    {
        this.instanceId = instanceId;
        movableNode = new CreatureMovableObjectNode(this);
        commandQueue = new CreatureCommandQueue(this);
        tempAnim = new AnimMessageBuffer(this);
    }

    #region data

    public CreatureUnit Unit
    {
        get { return pr; }
    }

    public int qliphothCounter
    {
        get { return _qliphothCounter; }
    }

    public override int maxHp
    {
        get
        {
            if (baseMaxHp > 0)
            {
                return baseMaxHp;
            }
            return metaInfo == null ? 0 : metaInfo.maxHp;
        }
    }

    /// <summary>
    /// Sets the data and builds the script named by it, then lets the script set itself up.
    /// </summary>
    public void SetMetaInfo(CreatureTypeInfo info)
    {
        metaInfo = info;
        metadataId = info.id;
        baseMovement = info.speed;
        _defense = info.defenseTable.GetDefenseInfo();
        script = BuildScript(info.script);
        script.SetModel(this);
        hp = maxHp;
        _qliphothCounter = info.qliphothMax;
        script.OnInit();
    }

    /// <summary>
    /// The script class named scriptName, or a plain CreatureBase when there is none.
    /// </summary>
    protected static CreatureBase BuildScript(string scriptName)
    {
        System.Type type = string.IsNullOrEmpty(scriptName) ? null : System.Type.GetType(scriptName);
        if (type == null || !typeof(CreatureBase).IsAssignableFrom(type))
        {
            Debug.LogError("[Creature] no creature script " + scriptName + "; using CreatureBase");
            return new CreatureBase();
        }
        return (CreatureBase)System.Activator.CreateInstance(type);
    }

    /// <summary>
    /// Binds the view and lets the script set its look up.
    /// </summary>
    public void SetUnit(CreatureUnit unit)
    {
        pr = unit;
        script.OnViewInit(unit);
    }

    /// <summary>
    /// Places the creature in a containment room: its node, the hall node at its door (entry), and
    /// the department it belongs to.
    /// </summary>
    public void SetRoom(MapNode room)
    {
        if (entryNode != null && entryNode.connectedCreature == this)
        {
            entryNode.connectedCreature = null;
        }
        roomNode = room;
        workspaceNode = room;
        entryNode = room;
        foreach (MapEdge edge in room.GetEdges())
        {
            MapNode other = edge.ConnectedNode(room);
            if (other != null && !other.GetAttachedPassage().IsIsolate())
            {
                entryNode = other;
                break;
            }
        }
        customNode = entryNode;
        entryNode.connectedCreature = this;
        sefiraOrigin = room.GetAttachedPassage().GetSefira();
        sefira = sefiraOrigin;
        sefiraNum = sefira == null ? string.Empty : sefira.indexString;
        SetCurrentNode(room);
    }

    public MapNode GetRoomNode()
    {
        return roomNode;
    }

    public MapNode GetEntryNode()
    {
        return entryNode;
    }

    public MapNode GetWorkspaceNode()
    {
        return workspaceNode;
    }

    public MapNode GetCustomNode()
    {
        return customNode;
    }

    public MapNode GetCurrentNode()
    {
        return movableNode.GetCurrentNode();
    }

    public void SetCurrentNode(MapNode node)
    {
        movableNode.SetCurrentNode(node);
    }

    public UnitDirection GetDirection()
    {
        return movableNode.GetDirection();
    }

    public override string GetUnitName()
    {
        return script.GetName();
    }

    public CreatureAnimScript GetAnimScript()
    {
        return pr == null ? null : pr.animTarget;
    }

    public void SendAnimMessage(string name)
    {
        tempAnim.Send(name);
    }

    public void SetMoveAnimState(bool state)
    {
        if (pr == null || pr.animTarget == null)
        {
            return;
        }
        if (state)
        {
            pr.animTarget.Move();
        }
        else
        {
            pr.animTarget.Stop();
        }
    }

    /// <summary>
    /// Takes the defence of the given id of the creature's data in place of the default one.
    /// </summary>
    public void SetDefenseId(string id)
    {
        _defense = metaInfo.defenseTable.GetDefenseInfo(id);
    }

    public void SetWeapon(WeaponModel weapon)
    {
        _equipment.weapon = weapon;
    }

    public void SetSpeed(float speed)
    {
        baseMovement = speed;
    }

    /// <summary>
    /// Sets a faction that escape and return leave alone from then on.
    /// </summary>
    public void SetFactionForcely(string code)
    {
        SetFaction(code);
        _factionForced = true;
    }

    private void SetStateFaction(string code)
    {
        if (!_factionForced && !script.HasUniqueFaction())
        {
            SetFaction(code);
        }
    }

    public int GetObservationLevel()
    {
        return observeInfo.observeProgress;
    }

    public void AddObservationLevel()
    {
        observeInfo.AddObservationLevel();
    }

    public int GetMaxWorkCount()
    {
        if (metaInfo.creatureWorkType == CreatureWorkType.KIT)
        {
            return 0;
        }
        return maxWorkCount;
    }

    #endregion

    #region day

    public virtual void OnStageStart()
    {
        state = CreatureState.WAIT;
        SetStateFaction(FactionTypeList.StandardFaction.IdleCreature);
        hp = maxHp;
        _qliphothCounter = metaInfo.qliphothMax;
        feelingState = CreatureFeelingState.NONE;
        feelingStateRemainTime = 0f;
        isOverloaded = false;
        suppressReturnTimer = 0f;
        movementScale = 1f;
        workCount = 0;
        currentSkill = null;
        kitEquipOwner = null;
        encounteredWorker.Clear();
        narrationList.Clear();
        ClearCommand();
        sefira = sefiraOrigin;
        sefiraNum = sefira == null ? string.Empty : sefira.indexString;
        movableNode.SetActive(true);
        SetCurrentNode(roomNode);
        script.OnStageStart();
    }

    public virtual void OnStageEnd()
    {
        script.OnStageEnd();
    }

    public override void OnStageRelease()
    {
        ClearCommand();
        script.OnStageRelease();
        foreach (ChildCreatureModel child in new List<ChildCreatureModel>(childs))
        {
            child.OnStageRelease();
        }
        childs.Clear();
        base.OnStageRelease();
    }

    public override void OnFixedUpdate()
    {
        tempAnim.OnFixedUpdate();
        if (_equipment.weapon != null)
        {
            _equipment.weapon.OnFixedUpdate();
        }
        UpdateBufState();
        commandQueue.Execute(this);
        if (!script.UniqueMoveControl())
        {
            if (movableNode.IsMoving())
            {
                SetMoveAnimState(true);
            }
            else if (pr != null && pr.animTarget != null)
            {
                pr.animTarget.StopMoving();
            }
        }
        // The creature's own logic waits for management to start; commands and movement run before.
        if (GameManager.currentGameManager == null || GameManager.currentGameManager.ManageStarted)
        {
            script.OnFixedUpdate(this);
            ProcessState();
        }
        foreach (ChildCreatureModel child in new List<ChildCreatureModel>(childs))
        {
            child.OnFixedUpdate();
        }
        movableNode.ProcessMoveNode(movement * movementScale * GetMovementScaleByBuf());
    }

    private void ProcessState()
    {
        switch (state)
        {
            case CreatureState.ESCAPE:
                script.UniqueEscape();
                break;
            case CreatureState.WORKING:
                if (currentSkill != null)
                {
                    script.OnFixedUpdateInSkill(currentSkill);
                }
                break;
            case CreatureState.WAIT_COOLDOWN:
                feelingStateRemainTime -= Time.deltaTime;
                if (feelingStateRemainTime <= 0f)
                {
                    feelingStateRemainTime = 0f;
                    state = CreatureState.WAIT;
                    script.OnWorkCoolTimeEnd(feelingState);
                    Notice.instance.Send(NoticeName.OnWorkCoolTimeEnd, this);
                }
                break;
            case CreatureState.SUPPRESSED:
                // Only a timer counting down from above zero brings the creature back; scripts set
                // it to zero or below to keep it where it lies.
                if (suppressReturnTimer > 0f)
                {
                    suppressReturnTimer -= Time.deltaTime;
                    if (suppressReturnTimer <= 0f)
                    {
                        ReturnToRoom();
                    }
                }
                break;
        }
        if (isOverloaded && state != CreatureState.WORKING)
        {
            overloadTimer -= Time.deltaTime;
            if (overloadTimer <= 0f)
            {
                // Left unworked until the end: the counter breaks.
                isOverloaded = false;
                SetQliphothCounter(0);
            }
        }
    }

    #endregion

    #region work

    public bool IsWorkingState()
    {
        return state == CreatureState.WORKING || state == CreatureState.WORKING_SCENE || state == CreatureState.WORKING_AUTO;
    }

    /// <summary>
    /// An agent has entered the room to work. Working on an overloaded creature clears the overload.
    /// </summary>
    public void StartWork(UseSkill skill)
    {
        currentSkill = skill;
        state = CreatureState.WORKING;
        workCount++;
        isOverloaded = false;
        script.OnEnterRoom(skill);
        Notice.instance.Send(NoticeName.OnWorkStart, this);
    }

    /// <summary>
    /// The work is done with successCount boxes: the feeling it leaves is set from them, and the
    /// creature's gift may come to the agent. A creature with a maximum observation dialogue
    /// offers it until its observation is complete.
    /// </summary>
    public void FinishWork(UseSkill skill, int successCount)
    {
        if (metaInfo.feelingStateCubeBounds != null)
        {
            feelingState = metaInfo.feelingStateCubeBounds.CalculateFeelingState(successCount);
        }
        script.OnFinishWork(skill);
        script.OnWorkClosed(skill, successCount);
        CreatureOverloadManager.instance.AddOverloadGague();
        CreatureEquipmentMakeInfo gift = metaInfo.GetGiftMakeInfo();
        if (gift != null && skill.agent != null && UnityEngine.Random.value < gift.GetProb())
        {
            skill.agent.AttachEGOgift(EGOgiftModel.MakeGift(gift.equipTypeInfo));
        }
        if (MaxObservation.instance != null && metaInfo.maxObserveModule.descs.Count > 0 && GetObservationLevel() < observeInfo.GetMaxObserveLevel())
        {
            MaxObservation.instance.StartObservation(this);
        }
    }

    /// <summary>
    /// The agent has left the room; the creature rests for the cool time.
    /// </summary>
    public void ReleaseWork(UseSkill skill)
    {
        currentSkill = null;
        if (IsWorkingState())
        {
            state = CreatureState.WAIT_COOLDOWN;
            feelingStateRemainTime = workCoolTime;
        }
        script.OnReleaseWork(skill);
        Notice.instance.Send(NoticeName.OnReleaseWork, this);
    }

    public CreatureFeelingState GetFeelingState()
    {
        return feelingState;
    }

    /// <summary>
    /// How much of the feeling left by the last work remains, 0 to 100.
    /// </summary>
    public float GetFeelingPercent()
    {
        return Mathf.Clamp01(feelingStateRemainTime / workCoolTime) * 100f;
    }

    /// <summary>
    /// Clears what a work leaves on the creature: the feeling and the cool time.
    /// </summary>
    public void WorkParamInit()
    {
        feelingState = CreatureFeelingState.NONE;
        feelingStateRemainTime = 0f;
        if (state == CreatureState.WAIT_COOLDOWN)
        {
            state = CreatureState.WAIT;
        }
    }

    /// <summary>
    /// The creature must be worked on within time seconds or its counter breaks.
    /// </summary>
    public void ActivateOverload(int level, float time, OverloadType type)
    {
        if (IsEscaped())
        {
            return;
        }
        isOverloaded = true;
        overloadLevel = level;
        overloadTimer = time;
        overloadType = type;
    }

    /// <summary>
    /// Ends the overload without breaking the counter.
    /// </summary>
    public void CancelOverload()
    {
        isOverloaded = false;
        overloadTimer = 0f;
    }

    public void ClearProbReduction()
    {
        probReduction = 0;
    }

    #endregion

    #region qliphoth counter

    /// <summary>
    /// Sets the counter between 0 and the maximum, telling the script of the change; reaching zero
    /// activates it. A creature without a counter ignores this.
    /// </summary>
    public void SetQliphothCounter(int value)
    {
        int max = script.GetQliphothCounterMax();
        if (max <= 0)
        {
            return;
        }
        int old = _qliphothCounter;
        _qliphothCounter = Mathf.Clamp(value, 0, max);
        if (_qliphothCounter > old)
        {
            script.AddedQliphothCounter();
        }
        else if (_qliphothCounter < old)
        {
            script.ReducedQliphothCounter();
            if (_qliphothCounter == 0)
            {
                script.ActivateQliphothCounter();
            }
        }
    }

    public void SubQliphothCounter()
    {
        SetQliphothCounter(_qliphothCounter - 1);
    }

    public void AddQliphothCounter()
    {
        SetQliphothCounter(_qliphothCounter + 1);
    }

    public void ResetQliphothCounter()
    {
        _qliphothCounter = script.GetQliphothCounterMax();
    }

    #endregion

    #region escape and suppression

    /// <summary>
    /// Escaped, lying suppressed, or on the way back.
    /// </summary>
    public bool IsEscaped()
    {
        return state == CreatureState.ESCAPE || state == CreatureState.SUPPRESSED || state == CreatureState.SUPPRESSED_RETURN;
    }

    public bool IsEscapedOnlyEscape()
    {
        return state == CreatureState.ESCAPE;
    }

    /// <summary>
    /// Breaks out of the room: the work in progress ends, hp is full, the creature turns hostile
    /// and the advisor tells of it.
    /// </summary>
    public virtual void Escape()
    {
        if (state == CreatureState.ESCAPE)
        {
            return;
        }
        if (currentSkill != null)
        {
            currentSkill.CancelWork();
            currentSkill = null;
        }
        isOverloaded = false;
        state = CreatureState.ESCAPE;
        hp = maxHp;
        SetStateFaction(FactionTypeList.StandardFaction.EscapedCreature);
        Notice.instance.Send(NoticeName.OnEscape, this);
        AngelaConversation.instance.MakeMessage(AngelaMessageState.CREATURE_ESCAPE, this);
    }

    /// <summary>
    /// Beaten: the creature stops, and unless its script takes the body over it is back in its
    /// room after suppressReturnTime.
    /// </summary>
    public virtual void Suppressed()
    {
        if (state == CreatureState.SUPPRESSED)
        {
            return;
        }
        state = CreatureState.SUPPRESSED;
        ClearCommand();
        movableNode.StopMoving();
        script.OnSuppressed();
        Notice.instance.Send(NoticeName.OnCreatureSuppressed, this);
        suppressReturnTimer = suppressReturnTime;
        if (!script.OnAfterSuppressed())
        {
            suppressReturnTimer = 0f;
        }
    }

    /// <summary>
    /// Tells the agents suppressing this creature to stop.
    /// </summary>
    public void ForcelyCancelSuppress()
    {
        Notice.instance.Send(NoticeName.CreatureSuppressCancel, this);
    }

    /// <summary>
    /// Back in the room after a suppression, calm and whole.
    /// </summary>
    public virtual void ReturnToRoom()
    {
        ClearCommand();
        state = CreatureState.SUPPRESSED_RETURN;
        SetCurrentNode(roomNode);
        sefira = sefiraOrigin;
        sefiraNum = sefira == null ? string.Empty : sefira.indexString;
        hp = maxHp;
        SetStateFaction(FactionTypeList.StandardFaction.IdleCreature);
        state = CreatureState.WAIT;
        script.OnReturn();
    }

    public override bool IsAttackTargetable()
    {
        return hp > 0f && state == CreatureState.ESCAPE && script.IsAttackTargetable();
    }

    public override void TakeDamage(UnitModel attacker, DamageInfo info)
    {
        if (info == null || !script.CanTakeDamage(attacker, info))
        {
            return;
        }
        float before = hp;
        base.TakeDamage(attacker, info);
        script.OnTakeDamage(attacker, info, before - hp);
        if (hp <= 0f && state == CreatureState.ESCAPE)
        {
            Suppressed();
        }
    }

    /// <summary>
    /// A hit from this creature lands scaled by the script's damage factor for the target.
    /// </summary>
    public override void Attack(UnitModel target)
    {
        if (target == null || IsAttackState())
        {
            return;
        }
        if (target.GetMovableNode() != null)
        {
            movableNode.SetDirection(target.GetCurrentViewPosition().x < GetCurrentViewPosition().x ? UnitDirection.LEFT : UnitDirection.RIGHT);
        }
        DamageInfo info = GetAttackDamage();
        float factor = script.GetDamageFactor(target, info);
        info.min *= factor;
        info.max *= factor;
        target.UnderAttack(this);
        target.TakeDamage(this, info);
        ResetAttackDelay();
    }

    public void ResetAttackDelay()
    {
        SetAttackDelay();
    }

    public void ResetAttackDelay(float delay)
    {
        remainAttackDelay = delay;
    }

    /// <summary>
    /// Told by the attack animation that the weapon hit: the current attack command deals its damage.
    /// </summary>
    public void OnGiveDamageByWeapon()
    {
        AttackCommand_creature command = GetCreatureCurrentCmd() as AttackCommand_creature;
        if (command != null)
        {
            command.GiveDamage();
        }
    }

    /// <summary>
    /// Told by the attack animation that the swing is over: the attack command ends.
    /// </summary>
    public void OnEndAttackCycle()
    {
        CreatureCommand command = GetCreatureCurrentCmd();
        if (command is AttackCommand_creature)
        {
            command.Finish();
        }
    }

    /// <summary>
    /// Workers in the creature's passage within its radius. Each worker in its passage sees it (as
    /// CensoredCreatureBase.CheckNear has it, out of a weapon's reach too): the first sight is
    /// recorded in encounteredWorker and takes the horror of it.
    /// </summary>
    public List<WorkerModel> CheckNearWorkerEncounting()
    {
        PassageObjectModel passage = movableNode.GetPassage();
        foreach (MovableObjectNode node in passage == null ? new MovableObjectNode[0] : passage.GetEnteredTargets(movableNode))
        {
            WorkerModel worker = node.GetUnit() as WorkerModel;
            if (worker != null && !worker.IsDead() && !encounteredWorker.Contains(worker))
            {
                encounteredWorker.Add(worker);
                worker.InitialEncounteredCreature(this);
            }
        }
        return GetNearWorkerEncounted();
    }

    public List<WorkerModel> GetNearWorkerEncounted()
    {
        List<WorkerModel> result = new List<WorkerModel>();
        PassageObjectModel passage = movableNode.GetPassage();
        if (passage == null)
        {
            return result;
        }
        float range = script.GetRadius();
        foreach (MovableObjectNode node in passage.GetEnteredTargets(movableNode))
        {
            WorkerModel worker = node.GetUnit() as WorkerModel;
            if (worker != null && !worker.IsDead() && MovableObjectNode.GetDistance(movableNode, node) <= range)
            {
                result.Add(worker);
            }
        }
        return result;
    }

    #endregion

    #region commands

    public CreatureCommand GetCurrentCommand()
    {
        return commandQueue.GetCurrentCmd();
    }

    public CreatureCommand GetCreatureCurrentCmd()
    {
        return commandQueue.GetCurrentCmd();
    }

    public void ClearCommand()
    {
        commandQueue.Clear();
    }

    public void MoveToNode(MapNode node)
    {
        commandQueue.SetCommand(new MoveCreatureCommand(node));
    }

    public void MoveToMovable(MovableObjectNode target)
    {
        commandQueue.SetCommand(new MoveCreatureCommand(target));
    }

    public void SetPursueWorkerCommand(WorkerModel target, CreatureCommand command)
    {
        commandQueue.SetCommand(command);
    }

    public void AttackTarget(CreatureCommand command)
    {
        commandQueue.SetCommand(command);
    }

    public void PursueWorkerAlter(WorkerModel target, float damage)
    {
        commandQueue.SetCommand(new PursueCreatureCommandAlter(target, damage));
    }

    public void PursueWorkerAlter(WorkerModel target, RwbpType dmgType, int dmgMin, int dmgMax)
    {
        commandQueue.SetCommand(new PursueCreatureCommandAlter(target, dmgType, dmgMin, dmgMax));
    }

    #endregion

    #region children

    /// <summary>
    /// Makes a child of this creature (sharing its data and script type) and returns its id.
    /// </summary>
    public long AddChildCreatureModel()
    {
        return AddChild(new ChildCreatureModel(CreatureManager.instance.NextInstanceId(), this));
    }

    /// <summary>
    /// A child with its own script and view prefab in place of the ones of the child data.
    /// </summary>
    public long AddChildCreatureModel(string scriptName, string prefabName)
    {
        return AddChild(new ChildCreatureModel(CreatureManager.instance.NextInstanceId(), this, scriptName, prefabName));
    }

    public long AddChild(ChildCreatureModel child)
    {
        childs.Add(child);
        if (CreatureLayer.currentLayer != null)
        {
            CreatureLayer.currentLayer.AddChildCreature(child);
        }
        return child.instanceId;
    }

    public ChildCreatureModel GetChildCreatureModel(long id)
    {
        foreach (ChildCreatureModel child in childs)
        {
            if (child.instanceId == id)
            {
                return child;
            }
        }
        return null;
    }

    public List<ChildCreatureModel> GetAliveChilds()
    {
        List<ChildCreatureModel> result = new List<ChildCreatureModel>();
        foreach (ChildCreatureModel child in childs)
        {
            if (child.hp > 0f && child.state != CreatureState.SUPPRESSED)
            {
                result.Add(child);
            }
        }
        return result;
    }

    public void RemoveChild(ChildCreatureModel child)
    {
        childs.Remove(child);
    }

    #endregion

    #region speech and narration

    /// <summary>
    /// Says the creature's line under key (its speech table) for time seconds.
    /// </summary>
    public void ShowCreatureSpeech(string key)
    {
        ShowCreatureSpeech(key, 2f);
    }

    public void ShowCreatureSpeech(string key, float time)
    {
        string text;
        if (metaInfo.speechTable != null && metaInfo.speechTable.TryGetValue(key, out text))
        {
            ShowCreatureSpeechDirect(text, time);
        }
    }

    public void ShowCreatureSpeechDirect(string text, float time)
    {
        if (pr != null)
        {
            pr.ShowSpeech(text, time);
        }
    }

    /// <summary>
    /// Adds the creature's narration under key, with args put in its {0}, {1}... places, to its
    /// work log.
    /// </summary>
    public void ShowNarrationText(string key, params string[] args)
    {
        string text;
        if (metaInfo.narrationTable == null || !metaInfo.narrationTable.TryGetValue(key, out text))
        {
            return;
        }
        text = string.Format(text, args);
        narrationList.Add(text);
        Notice.instance.Send(NoticeName.AddNarrationLog, text, this);
    }

    #endregion

    /// <summary>
    /// Animation messages for the view, handed over on the next fixed step once the view exists.
    /// </summary>
    public class AnimMessageBuffer
    {
        private CreatureModel _model;
        private Queue<string> _messages = new Queue<string>();

        public AnimMessageBuffer(CreatureModel model)
        {
            _model = model;
        }

        public void Send(string name)
        {
            _messages.Enqueue(name);
        }

        public void OnFixedUpdate()
        {
            CreatureAnimScript anim = _model.GetAnimScript();
            if (anim == null)
            {
                return;
            }
            while (_messages.Count > 0)
            {
                anim.gameObject.SendMessage(_messages.Dequeue(), SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
