/*
 * A member of the staff: an agent (AgentModel) or an officer (OfficerModel). A worker belongs to a
 * department (currentSefira, its index string), walks the map by the commands of its queue, and
 * has a mind: when mental reaches 0 it panics (Panic: first PanicReady, then the panic of its kind
 * through PanicReadyComplete), and a creature may take it over (SetUncontrollableAction), in which
 * case the action runs in place of its commands. hp at 0 kills it (OnDie).
 *
 * Each fixed step (OnFixedUpdate, from its manager) runs, unless haltUpdate is set: the bufs, the
 * uncontrollable action or the panic action or the command queue, then the walk.
 *
 * The view (WorkerUnit) is given by SetWorkerUnit; the model never needs it. What the view shows
 * is kept here for it to follow: faceType, panicAnim, and animatorName (the animator to show,
 * empty for the worker's own).
 */
using System.Collections.Generic;
using UnityEngine;

public class WorkerModel : UnitModel
{
    public string name = string.Empty;

    /// <summary>
    /// The department, by its index string (Sefira.indexString); empty for none.
    /// </summary>
    public string currentSefira = string.Empty;
    public SefiraEnum currentSefiraEnum = SefiraEnum.DUMMY;

    public bool invincible;

    /// <summary>
    /// While set, OnFixedUpdate does nothing; ReleaseUpdate clears it.
    /// </summary>
    public bool haltUpdate;

    /// <summary>
    /// Set for a while after the worker comes back from panic; encounters do not shake it then.
    /// </summary>
    public bool returnPanic;

    /// <summary>
    /// Marked by a creature that is about to kill the worker.
    /// </summary>
    public bool willDead;

    /// <summary>
    /// The worker dies with the special dead scene set by SetSpecialDeadScene, not the usual one.
    /// </summary>
    public bool specialDeadScene;
    public string specialDeadSceneName = string.Empty;
    public bool specialDeadSceneMotion = true;

    public float movementMul = 1f;

    public UncontrollableAction unconAction;
    public WorkerSprite.WorkerSprite spriteData = new WorkerSprite.WorkerSprite();
    public WorkerSprite.WorkerFaceType faceType = WorkerSprite.WorkerFaceType.DEFAULT;
    public bool panicAnim;
    public string animatorName = string.Empty;

    /// <summary>
    /// The view's animator, set by the view.
    /// </summary>
    public Animator workerAnimator;

    protected WorkerCommandQueue commandQueue;
    protected WorkerUnit _workerUnit;

    private bool _controllable = true;
    private bool _panic;
    private bool _dead;
    private PanicAction _panicAction;
    private DeadType _deadType = DeadType.NORMAL;
    private float _returnPanicTime;
    private List<GameObject> _effects = new List<GameObject>();
    private List<WorkerModel> _encounteredWorkers = new List<WorkerModel>();
    private List<CreatureModel> _encounteredCreatures = new List<CreatureModel>();

    /// <summary>
    /// The seconds after a return from panic during which returnPanic stays set.
    /// </summary>
    private const float returnPanicDuration = 10f;

    public WorkerModel()
    {
        baseMovement = 4f;
        movableNode = new MovableObjectNode(this);
        commandQueue = new WorkerCommandQueue(this);
        SetFaction(FactionTypeList.StandardFaction.Worker);
    }

    public override int maxHp
    {
        get { return baseMaxHp + GetStatBufList(b => b.maxHp) + GetEGObonus().hp; }
    }

    public override int maxMental
    {
        get { return baseMaxMental + GetStatBufList(b => b.maxMental) + GetEGObonus().mental; }
    }

    /// <summary>
    /// The walking speed: the base speed, the worker's multiplier, the stat bufs, the gear's bonus
    /// (percent) and the panic action's factor.
    /// </summary>
    public override float movement
    {
        get
        {
            float result = (baseMovement + GetStatBufFloat(b => b.movementSpeed)) * movementMul * (1f + GetEGObonus().movement / 100f);
            if (_panicAction != null)
            {
                result *= _panicAction.GetMovementMultiplier();
            }
            return result;
        }
    }

    protected int GetStatBufList(System.Func<UnitStatBuf, int> value)
    {
        int sum = 0;
        foreach (UnitBuf buf in _bufList)
        {
            if (buf is UnitStatBuf)
            {
                sum += value((UnitStatBuf)buf);
            }
        }
        return sum;
    }

    protected float GetStatBufFloat(System.Func<UnitStatBuf, float> value)
    {
        float sum = 0f;
        foreach (UnitBuf buf in _bufList)
        {
            if (buf is UnitStatBuf)
            {
                sum += value((UnitStatBuf)buf);
            }
        }
        return sum;
    }

    public override string GetUnitName()
    {
        return name;
    }

    /// <summary>
    /// The worker's prudence and temperance levels (1 to 5); an officer's are 1.
    /// </summary>
    public virtual int prudenceLevel
    {
        get { return 1; }
    }

    public virtual int temperanceLevel
    {
        get { return 1; }
    }

    #region Department and place

    public Sefira GetCurrentSefira()
    {
        return string.IsNullOrEmpty(currentSefira) ? null : SefiraManager.instance.GetSefira(currentSefira);
    }

    /// <summary>
    /// Sets the department by its name or index string; an empty or unknown one leaves the worker
    /// without a department.
    /// </summary>
    public virtual void SetCurrentSefira(string sefira)
    {
        Sefira result = string.IsNullOrEmpty(sefira) ? null : SefiraManager.instance.GetSefira(sefira);
        currentSefira = result == null ? string.Empty : result.indexString;
        currentSefiraEnum = result == null ? SefiraEnum.DUMMY : result.sefiraEnum;
    }

    public MapNode GetCurrentNode()
    {
        return movableNode.GetCurrentNode();
    }

    public MapEdge GetCurrentEdge()
    {
        return movableNode.GetCurrentEdge();
    }

    #endregion

    #region View

    public WorkerUnit GetWorkerUnit()
    {
        return _workerUnit;
    }

    public void SetWorkerUnit(WorkerUnit unit)
    {
        _workerUnit = unit;
    }

    public void SetWorkerFaceType(WorkerSprite.WorkerFaceType type)
    {
        faceType = type;
    }

    /// <summary>
    /// Shows or hides the panic look.
    /// </summary>
    public void SetPanicAnim(bool panic)
    {
        panicAnim = panic;
    }

    /// <summary>
    /// Gives the worker back its own animator.
    /// </summary>
    public void ResetAnimator()
    {
        animatorName = string.Empty;
    }

    /// <summary>
    /// Turns a worker held as a creature's puppet to its death: it takes the given animator and
    /// dies with it as its dead scene.
    /// </summary>
    public void ChangePuppetAnimToDie(string animatorName)
    {
        SetSpecialDeadScene(animatorName);
        this.animatorName = animatorName;
    }

    /// <summary>
    /// The worker will die with the dead scene animatorName. hasMotion false means the scene is
    /// a still one; changeNow puts the scene's animator on at once.
    /// </summary>
    public void SetSpecialDeadScene(string animatorName, bool hasMotion = true, bool changeNow = false)
    {
        specialDeadScene = true;
        specialDeadSceneName = animatorName;
        specialDeadSceneMotion = hasMotion;
        if (changeNow)
        {
            this.animatorName = animatorName;
        }
    }

    public void ResetSpecialDeadScene()
    {
        specialDeadScene = false;
        specialDeadSceneName = string.Empty;
        specialDeadSceneMotion = true;
    }

    /// <summary>
    /// Shows a creature's effect (Effect/Creature/id) on the worker; ClearEffect removes it.
    /// </summary>
    public GameObject MakeCreatureEffect(long creatureId)
    {
        return AttachEffect(Prefab.LoadPrefab("Effect/Creature/" + creatureId));
    }

    /// <summary>
    /// Shows a creature's mark over the worker's head. With onlyChief the mark replaces the
    /// effects the worker already shows.
    /// </summary>
    public GameObject MakeCreatureEffectHead(CreatureModel creature, bool onlyChief = true)
    {
        if (onlyChief)
        {
            ClearEffect();
        }
        GameObject effect = AttachEffect(Prefab.LoadPrefab("Effect/Creature/Head/" + creature.metadataId));
        if (effect != null)
        {
            effect.transform.localPosition = new Vector3(0f, 3f, 0f);
        }
        return effect;
    }

    private GameObject AttachEffect(GameObject effect)
    {
        if (effect == null)
        {
            return null;
        }
        if (_workerUnit != null)
        {
            effect.transform.SetParent(_workerUnit.transform, false);
        }
        _effects.Add(effect);
        return effect;
    }

    /// <summary>
    /// Shows that the worker's hp (hp true) or mind is being restored.
    /// </summary>
    public GameObject MakeRecoverEffect(bool hp)
    {
        return AttachEffect(Prefab.LoadPrefab(hp ? "Effect/RecoverHP" : "Effect/RecoverMental"));
    }

    public void ClearEffect()
    {
        foreach (GameObject effect in _effects)
        {
            if (effect != null)
            {
                Object.Destroy(effect);
            }
        }
        _effects.Clear();
    }

    #endregion

    #region Commands

    public WorkerCommand GetCurrentCommand()
    {
        return commandQueue.GetCurrentCmd();
    }

    /// <summary>
    /// Replaces every command with cmd.
    /// </summary>
    public void SetAgentCommand(WorkerCommand cmd)
    {
        commandQueue.SetAgentCommand(cmd);
    }

    /// <summary>
    /// Runs cmd ahead of the queued commands, which resume after it.
    /// </summary>
    public void SetCustsomCommand(WorkerCommand cmd)
    {
        commandQueue.AddFirst(cmd);
    }

    /// <summary>
    /// Drops every command and stops walking.
    /// </summary>
    public virtual void StopAction()
    {
        commandQueue.Clear();
        movableNode.StopMoving();
    }

    public void MoveToNode(MapNode node)
    {
        MoveToNode(node, true);
    }

    /// <summary>
    /// Walks to node. With resetCommand the walk replaces every command, else it goes ahead of
    /// them.
    /// </summary>
    public void MoveToNode(MapNode node, bool resetCommand)
    {
        if (node == null)
        {
            return;
        }
        if (resetCommand)
        {
            commandQueue.SetAgentCommand(new MoveWorkerCommand(node));
        }
        else
        {
            commandQueue.AddFirst(new MoveWorkerCommand(node));
        }
    }

    public void MoveToMovable(MovableObjectNode target)
    {
        if (target != null)
        {
            commandQueue.SetAgentCommand(new MoveWorkerCommand(target));
        }
    }

    /// <summary>
    /// Walks a worker standing outside every passage into one.
    /// </summary>
    public void MoveFromNullPassage()
    {
        commandQueue.SetAgentCommand(new MoveFromNullPassageCommand());
    }

    /// <summary>
    /// Sends a worker that a creature controls after another worker.
    /// </summary>
    public void PursueUnconAgent(UnitModel target)
    {
        commandQueue.SetAgentCommand(new UnconPursueWorkerCommand(target));
    }

    /// <summary>
    /// Drops the commands of the uncontrollable action.
    /// </summary>
    public void ClearUnconCommand()
    {
        commandQueue.Clear();
        movableNode.StopMoving();
    }

    #endregion

    #region Control

    public void LoseControl()
    {
        _controllable = false;
    }

    /// <summary>
    /// Gives the worker back to the player: a creature's hold on it (its uncontrollable action) ends.
    /// </summary>
    public void GetControl()
    {
        _controllable = true;
        if (unconAction != null)
        {
            SetUncontrollableAction(null);
        }
    }

    /// <summary>
    /// True while the player cannot command the worker: it is out of control, panicking, taken
    /// over by a creature or dead.
    /// </summary>
    public bool CannotControll()
    {
        return !_controllable || _panic || unconAction != null || _dead;
    }

    /// <summary>
    /// True while the worker is out of its mind: panicking or taken over by a creature.
    /// </summary>
    public bool IsCrazy()
    {
        return _panic || unconAction != null;
    }

    /// <summary>
    /// Hands the worker to a creature: its commands stop and action runs in their place until it
    /// is taken away (SetUncontrollableAction(null)), the previous one hearing OnDestroy.
    /// </summary>
    public void SetUncontrollableAction(UncontrollableAction action)
    {
        if (unconAction != null)
        {
            UncontrollableAction old = unconAction;
            unconAction = null;
            old.OnDestroy();
        }
        StopAction();
        unconAction = action;
        if (action != null)
        {
            action.Init();
        }
    }

    public void SetInvincible(bool invincible)
    {
        this.invincible = invincible;
    }

    /// <summary>
    /// Ends the worker's stun (UnitBufType.STUN).
    /// </summary>
    public void StopStun()
    {
        RemoveUnitBuf(GetUnitBufByType(UnitBufType.STUN));
    }

    public void ReleaseUpdate()
    {
        haltUpdate = false;
    }

    #endregion

    #region Panic

    public bool IsPanic()
    {
        return _panic;
    }

    /// <summary>
    /// The panic action running now; setting one starts it (Init).
    /// </summary>
    public PanicAction CurrentPanicAction
    {
        get { return _panicAction; }
        set
        {
            _panicAction = value;
            if (value != null)
            {
                value.Init();
            }
        }
    }

    /// <summary>
    /// The worker loses its mind: its commands stop, the bufs hear OnUnitPanic and PanicReady
    /// runs until PanicReadyComplete starts the panic of its kind. A dead, invincible or already
    /// panicking worker does not panic.
    /// </summary>
    public virtual void Panic()
    {
        if (_dead || _panic || invincible)
        {
            return;
        }
        _panic = true;
        returnPanic = false;
        StopAction();
        OnPanicBuf();
        SetFaction(FactionTypeList.StandardFaction.PanicWorker);
        CurrentPanicAction = new PanicReady(this);
        OnPanicStarted();
    }

    /// <summary>
    /// Tells the game the worker panicked; AgentModel and OfficerModel send their notice.
    /// </summary>
    protected virtual void OnPanicStarted()
    {
    }

    /// <summary>
    /// PanicReady is over: the worker's own panic begins.
    /// </summary>
    public virtual void PanicReadyComplete()
    {
        CurrentPanicAction = PanicDataList.instance.GetPanicData(this).BuildPanicAction(this);
    }

    /// <summary>
    /// The worker comes back to its senses with half its mind.
    /// </summary>
    public virtual void StopPanic()
    {
        if (!_panic)
        {
            return;
        }
        PanicAction action = _panicAction;
        _panic = false;
        _panicAction = null;
        if (action != null)
        {
            action.PanicEnd();
        }
        StopAction();
        mental = Mathf.Max(mental, maxMental / 2f);
        returnPanic = true;
        _returnPanicTime = returnPanicDuration;
        SetFaction(FactionTypeList.StandardFaction.Worker);
        SetPanicAnim(false);
        ResetAnimator();
    }

    #endregion

    #region Encounter

    /// <summary>
    /// The first sight of a creature of the given risk: the mind takes a blow that grows with
    /// the risk above the worker's own level (none at or below it); HorrorDamage tells of it.
    /// </summary>
    public void InitialEncounteredCreature(RiskLevel risk)
    {
        if (_dead || invincible)
        {
            return;
        }
        int over = (int)risk + 2 - GetEncounterLevel();
        float damage = maxMental * 0.1f * Mathf.Max(over, 0);
        if (over > 0)
        {
            TakeDamage(null, new DamageInfo(RwbpType.W, damage));
        }
        Notice.instance.Send(NoticeName.HorrorDamage, this, damage);
    }

    public void InitialEncounteredCreature(CreatureModel creature)
    {
        if (_encounteredCreatures.Contains(creature))
        {
            return;
        }
        _encounteredCreatures.Add(creature);
        InitialEncounteredCreature(creature.metaInfo.GetRiskLevel());
    }

    /// <summary>
    /// The level the worker meets a creature with: its prudence for agents.
    /// </summary>
    protected virtual int GetEncounterLevel()
    {
        return 1;
    }

    /// <summary>
    /// The worker meets an escaped creature: it stops what it does and faces it.
    /// </summary>
    public virtual void EncounterCreature(CreatureModel creature)
    {
        if (_dead || CannotControll())
        {
            return;
        }
        movableNode.SetDirection(creature.GetCurrentViewPosition().x < GetCurrentViewPosition().x ? UnitDirection.LEFT : UnitDirection.RIGHT);
    }

    /// <summary>
    /// The worker meets a hostile unit that is not a creature (a worker a creature has taken
    /// over): it faces it as it would a creature.
    /// </summary>
    public void EncounterCreature(UnitModel unit)
    {
        if (unit is CreatureModel)
        {
            EncounterCreature((CreatureModel)unit);
            return;
        }
        if (_dead || CannotControll() || unit == null)
        {
            return;
        }
        movableNode.SetDirection(unit.GetCurrentViewPosition().x < GetCurrentViewPosition().x ? UnitDirection.LEFT : UnitDirection.RIGHT);
    }

    /// <summary>
    /// The workers in this worker's passage; while this worker panics, each one that sees it for
    /// the first time loses a tenth of its mind.
    /// </summary>
    public List<WorkerModel> CheckNearWorkerEncounting()
    {
        List<WorkerModel> result = new List<WorkerModel>();
        PassageObjectModel passage = movableNode.GetPassage();
        if (passage == null)
        {
            return result;
        }
        foreach (MovableObjectNode node in passage.GetEnteredTargets(movableNode))
        {
            WorkerModel worker = node.GetUnit() as WorkerModel;
            if (worker == null || worker.IsDead())
            {
                continue;
            }
            result.Add(worker);
            if (_panic && !_encounteredWorkers.Contains(worker))
            {
                _encounteredWorkers.Add(worker);
                if (!worker.IsPanic() && !worker.invincible)
                {
                    worker.TakeDamage(null, new DamageInfo(RwbpType.W, worker.maxMental * 0.1f));
                }
            }
        }
        return result;
    }

    /// <summary>
    /// A creature struck this worker: it faces the creature.
    /// </summary>
    public void RecentlyAttackedCreature(CreatureModel creature)
    {
        if (!_dead && creature != null)
        {
            movableNode.SetDirection(creature.GetCurrentViewPosition().x < GetCurrentViewPosition().x ? UnitDirection.LEFT : UnitDirection.RIGHT);
        }
    }

    /// <summary>
    /// This worker struck another worker; an attacker that is out of control is marked for the
    /// target's death (DeadType.EXECUTION if it was suppressed while out of its mind).
    /// </summary>
    public virtual void OnAttackWorker(WorkerModel target)
    {
        if (target != null && target.IsCrazy() && !IsCrazy())
        {
            target.SetDeadType(DeadType.EXECUTION);
        }
    }

    #endregion

    #region Attack

    /// <summary>
    /// The risk the worker counts as for damage between levels (1 to 5).
    /// </summary>
    public virtual int GetRiskLevel()
    {
        return 1;
    }

    public override int GetAttackLevel()
    {
        return GetRiskLevel();
    }

    public override int GetDefenseLevel()
    {
        return GetRiskLevel();
    }

    /// <summary>
    /// Takes out the weapon for a fight: the attack delay starts empty and the gear hears it.
    /// </summary>
    public void PrepareWeapon()
    {
        remainAttackDelay = 0f;
        foreach (EquipmentModel equipment in _equipment.GetAll())
        {
            equipment.script.OnPrepareWeapon(this);
        }
    }

    public override void SetAttackDelay()
    {
        float speed = 1f + (GetStatBufList(b => (int)b.attackSpeed) + GetEGObonus().attackSpeed) / 100f;
        if (_panicAction != null)
        {
            speed *= _panicAction.GetAttackSpeedMultiplier();
        }
        remainAttackDelay = 1.5f / Mathf.Max(0.1f, speed);
    }

    public override void Attack(UnitModel target)
    {
        bool striking = target != null && !IsAttackState();
        base.Attack(target);
        if (target is WorkerModel)
        {
            OnAttackWorker((WorkerModel)target);
        }
        if (striking)
        {
            Notice.instance.Send(NoticeName.WorkerAttackEnd, this, target);
        }
    }

    public override bool IsAttackTargetable()
    {
        return !_dead && !invincible && hp > 0f && movableNode.IsActive();
    }

    #endregion

    #region Damage and death

    public DeadType DeadType
    {
        get { return _deadType; }
    }

    public void SetDeadType(DeadType type)
    {
        _deadType = type;
    }

    public bool IsDead()
    {
        return _dead;
    }

    /// <summary>
    /// Hit: an invincible or dead worker takes nothing; hp at 0 kills the worker, mental at 0
    /// makes it panic. A panicking worker struck by a worker with white damage is brought back
    /// instead: the blow fills its mind, and once full it returns from panic.
    /// </summary>
    public override void TakeDamage(UnitModel attacker, DamageInfo info)
    {
        if (_dead || invincible || info == null)
        {
            return;
        }
        if (_panic && attacker is WorkerModel && info.type == RwbpType.W)
        {
            mental += info.GetDamage() * defense.GetMultiplier(RwbpType.W);
            if (mental >= maxMental)
            {
                mental = maxMental;
                StopPanic();
            }
            return;
        }
        if (_panicAction != null)
        {
            float factor = Mathf.Max(0.1f, _panicAction.GetDefenseMultiplier());
            info = info.Copy();
            info.min /= factor;
            info.max /= factor;
        }
        float mentalBefore = mental;
        base.TakeDamage(attacker, info);
        if (hp <= 0f)
        {
            if (attacker is WorkerModel && IsCrazy())
            {
                _deadType = DeadType.EXECUTION;
            }
            OnDie();
        }
        else if (mental <= 0f && mentalBefore > 0f)
        {
            Panic();
        }
    }

    /// <summary>
    /// Loses mind without a hit (no defence, no bufs); at 0 the worker panics.
    /// </summary>
    public void TakeMentalDamage(float amount)
    {
        if (_dead || invincible)
        {
            return;
        }
        mental = Mathf.Max(0f, mental - amount);
        if (mental <= 0f)
        {
            Panic();
        }
    }

    public void RecoverHP(float amount)
    {
        if (!_dead)
        {
            hp = Mathf.Min(maxHp, hp + amount);
        }
    }

    public void RecoverMental(float amount)
    {
        if (!_dead)
        {
            mental = Mathf.Min(maxMental, mental + amount);
        }
    }

    /// <summary>
    /// Kills the worker; an invincible one does not die.
    /// </summary>
    public void Die()
    {
        if (_dead || invincible)
        {
            return;
        }
        hp = 0f;
        OnDie();
    }

    /// <summary>
    /// The worker's death (called once hp is 0): its action, panic and commands end, its bufs
    /// hear OnUnitDie, it leaves its department and the map, and the game hears of it.
    /// </summary>
    public virtual void OnDie()
    {
        if (_dead)
        {
            return;
        }
        if (unconAction != null)
        {
            unconAction.OnPrevDie();
        }
        _dead = true;
        hp = 0f;
        if (unconAction != null)
        {
            UncontrollableAction action = unconAction;
            unconAction = null;
            action.OnDie();
        }
        if (_panicAction != null)
        {
            PanicAction action = _panicAction;
            _panicAction = null;
            action.OnDie();
        }
        commandQueue.Clear();
        movableNode.StopMoving();
        OnDieBuf();
        ClearEffect();
        movableNode.SetActive(false);
        OnDead();
    }

    /// <summary>
    /// What the subclass does once the worker is dead: leave its department, send its notice.
    /// </summary>
    protected virtual void OnDead()
    {
    }

    #endregion

    #region Update

    public override void OnFixedUpdate()
    {
        if (_dead || haltUpdate)
        {
            return;
        }
        UpdateBufState();
        UpdateEquipment();
        if (returnPanic)
        {
            _returnPanicTime -= Time.deltaTime;
            if (_returnPanicTime <= 0f)
            {
                returnPanic = false;
            }
        }
        if (unconAction != null)
        {
            unconAction.Execute();
        }
        else if (_panicAction != null)
        {
            _panicAction.Execute();
        }
        if (_dead)
        {
            return;
        }
        commandQueue.Execute(this);
        if (remainMoveDelay <= 0f)
        {
            movableNode.ProcessMoveNode(movement * GetMovementScaleByBuf());
        }
    }

    /// <summary>
    /// The end of the day: the action and the panic end, the commands stop and the bufs go.
    /// </summary>
    public override void OnStageRelease()
    {
        if (unconAction != null)
        {
            UncontrollableAction action = unconAction;
            unconAction = null;
            action.OnStageEnd();
        }
        if (_panic)
        {
            StopPanic();
        }
        StopAction();
        ClearEffect();
        base.OnStageRelease();
    }

    #endregion
}
