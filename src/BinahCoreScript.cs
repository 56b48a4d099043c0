/*
 * Drives a boss creature through a phased fight. OnStageStart builds the movement module and
 * creates the first phase. It places collision checkers for every listed creature, then starts an
 * opening action with an overload activation queued behind it. Each fixed tick runs movement, a
 * defense-type revert timer, and a recovery timer that refills HP between phases. It then advances
 * the current action one step, taking the next action from the queue first and from the phase
 * otherwise, and runs every active overload. Damage that would finish the boss before P3 starts
 * recovery instead, and HaltExecution freezes the whole loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BinahBoss;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using System.Linq;

public class BinahCoreScript : CreatureBase
{
    #region Const
    /// <summary>
    /// Written to the model by OnStageStart, and by SetSpeed when it is called without an argument.
    /// </summary>
    public const float defaultSpeed = 2.5f;
    /// <summary>
    /// Horizontal distance on x within which workers, or rabbits, make OnFixedUpdate start a new
    /// action; both GetNear calls there use it as their range.
    /// </summary>
    public const float workerSenseRange = 4f;

    public const string PrefabFolder = "Effect/SefiraBoss/BinahBoss/";

    public static MinMax ArriveStopTime = new MinMax(3f, 5f);
    #endregion

    #region Field

    #region Non-Phase Related
    private BinahBossBase bossBase;
    private BinahBoss.BinahMovementModule movementModule;
    private bool _isInvincible = false;

    /// <summary>
    /// Actions queued here take priority over the phase's own choice, and OnFixedUpdate dequeues
    /// one only when no action is running.
    /// </summary>
    private Queue<BinahBoss.BinahAction> _actionQueue = new Queue<BinahAction>();
    private BinahBoss.BinahPhase _currentPhase = BinahPhase.START;
    /// <summary>
    /// Null until the first MoveToNextPhase, which replaces it on each transition; OnFixedUpdate
    /// and Update skip phase logic while it is null.
    /// </summary>
    private BinahBoss.BinahPhaseExecution _phaseExecution;

    /// <summary>
    /// The action stepped each tick; null means OnFixedUpdate may pick a new one.
    /// </summary>
    private BinahAction _currentAction = null;

    /// <summary>
    /// Started for 1 second by OnTakeDamage when HP reaches zero before P3; while started,
    /// OnFixedUpdate refills HP and ends the tick early.
    /// </summary>
    private Timer _recoverTimer = new Timer();
    /// <summary>
    /// Started by SetDefenseReturnTimer and stopped by CancelDefenseTimer; when it finishes, the
    /// defense type goes back to DEFAULT.
    /// </summary>
    private Timer _defenseTimer = new Timer();

    private BinahBoss.BinahDefenseType binahDefenseType = BinahDefenseType.DEFAULT;
    #endregion

    #region Animation Event
    /// <summary>
    /// Callbacks an action registers so animation events can reach it; OnGiveDamage, OnAttackEnd
    /// and OnAnimEventCalled invoke them, and ClearEvents resets all three together.
    /// </summary>
    private BinahBoss.BinahVoidAction DamageEvent = null;
    private BinahBoss.BinahVoidAction AttackEndEvent = null;
    private BinahBoss.BinahIntegerAction AnimIntegerEvent = null;
    #endregion
    #endregion

    #region Wave Only Fields
    /// <summary>
    /// Live wave projectiles, kept so that ClearWave can destroy them all at once.
    /// </summary>
    private List<ProjectileModel> _waves = new List<ProjectileModel>();
    #endregion

    #region Overload Related
    private BinahBoss.BinahOverload currentOverload;
    /// <summary>
    /// Holds at most one overload per type, because AddOverload replaces any existing entry of the
    /// same type.
    /// </summary>
    private Dictionary<OverloadType, BinahBoss.BinahOverload> overloads = new Dictionary<OverloadType, BinahBoss.BinahOverload>();
    #endregion
    #region Haltable Options
    /// <summary>
    /// Set by HaltExecution and reset in OnStageStart; while true, the per-tick and per-frame loops
    /// stop and the boss can be neither targeted nor suppressed.
    /// </summary>
    private bool _isHalted = false; 
    #endregion

    /// <summary>
    /// Prefixes every message with a tag wrapped in Unity rich-text color markup; isError sends the
    /// message to LogError instead of Log.
    /// </summary>
    public static void Log(string log, bool isError = false)
    {
        if (!isError)
        {
            Debug.Log($"<color=#988F1AFF>[BinahCore]</color> {log}");
        }
        else
        {
            Debug.LogError($"<color=#988F1AFF>[BinahCore]</color> {log}");
        }
    }
    #region Properties

    public BinahBossBase BossBase => bossBase;
    /// <summary>
    /// The unit's animation target cast to BinahCoreAnim; it is null if the target is of another
    /// type.
    /// </summary>
    public BinahCoreAnim AnimScript => Unit.animTarget as BinahCoreAnim;

    public BinahBoss.BinahMovementModule MovementModule => movementModule;
    public bool IsInvincible { get => _isInvincible; set => _isInvincible = value; }
    public BinahBoss.BinahPhase Phase => _currentPhase;
    #endregion

    #region Public Method
    public void SetBossBase(BinahBossBase bossBase)
    {
        this.bossBase = bossBase;
    }
    /// <summary>
    /// Order matters here. MoveToNextPhase runs while the phase is still START, so it creates
    /// FirstPhase, and that object must exist before the overload activation reads its
    /// overloadTypeList. The opening BlackThron is assigned directly as the current action, so the
    /// queued activation only runs after it ends.
    /// </summary>
    public override void OnStageStart()
    {
        _isHalted = false;
        movementModule = new BinahMovementModule(this);
        MoveToNextPhase();
        SetSpeed(defaultSpeed);
        SetDefenseType(BinahDefenseType.DEFAULT);

        // Each creature gets two collision checkers, one bound to its room and one to its entry
        // node. If setup throws, both objects are destroyed, the error is logged and the loop
        // moves on to the next creature.
        var workers = CreatureManager.instance.GetCreatureList();
        foreach (var worker in workers)
        {
            var check1 = Prefab.LoadPrefab(PrefabFolder + "BinahCollision");
            var check2 = Prefab.LoadPrefab(PrefabFolder + "BinahCollision");
            check1.transform.SetParent(EffectLayer.currentLayer.transform);
            check2.transform.SetParent(EffectLayer.currentLayer.transform);
            try
            {
                var checker1 = check1.GetComponent<BinahCollision>();
                var checker2 = check2.GetComponent<BinahCollision>();

                var room = worker.Unit.room;
                var node = worker.GetEntryNode();

                checker1.Init(worker, this, room);
                checker2.Init(worker, this, node);
            }
            catch(Exception e)
            {
                UnityEngine.Object.Destroy(check1);
                UnityEngine.Object.Destroy(check2);
                Log(e.ToString(), true);
            }
        }
        EnqueueAction(new BinahOverloadActivation(this, _phaseExecution.overloadTypeList.ToArray()));
        _currentAction = new BlackThron(this, 20, true);

        // The spawn effect goes at the boss's view position, scaled by the movable's current
        // scale, with its rotation reset.
        var effect = Prefab.LoadPrefab(PrefabFolder + "BinahSpawn");
        effect.transform.SetParent(EffectLayer.currentLayer.transform);
        effect.transform.position = movable.GetCurrentViewPosition();

        var scale = movable.currentScale;
        effect.transform.localScale = Vector3.one * scale;
        effect.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        AnimScript.SetScrpt(this);
    }

    /// <summary>
    /// Collects units of type T from the targets that have entered the current passage. A range of
    /// -1 disables the distance check; any other value skips units farther away than range on x.
    /// With careDirection, units behind the facing are dropped: a boss at x=10 facing RIGHT skips a
    /// unit at x=8 but keeps one at x=10. Duplicates and units that are not attack-targetable are
    /// skipped too. With no current passage, the result is an empty list.
    /// </summary>
    public List<T> GetNear<T>(bool careDirection = false, float range = -1) where T : UnitModel
    {
        List<T> units = new List<T>();

        float x = movable.GetCurrentViewPosition().x;
        UnitDirection dir = movable.GetDirection();

        if (currentPassage == null)
        {
            return units;
        }
        var array = currentPassage.GetEnteredTargets(movable);
        foreach (var node in array)
        {
            var unit = node.GetUnit();
            if (!(unit is T))
            {
                continue;
            }
            float entityX = unit.GetCurrentViewPosition().x;
            if (range != -1)
            {
                float dist = Mathf.Abs(x - entityX);
                if (dist > range)
                {
                    continue;
                }
            }

            if (careDirection)
            {
                if (dir == UnitDirection.RIGHT)
                {
                    if (x > entityX)
                    {
                        continue;
                    }
                }
                else if (dir == UnitDirection.LEFT)
                {
                    if (x < entityX)
                    {
                        continue;
                    }
                }
            }
            T target = unit as T;
            if (units.Contains(target))
            {
                continue;
            }
            if (!unit.IsAttackTargetable())
            {
                continue;
            }
            units.Add(target);
        }
        return units;
    }

    #region Waves
    public void AddWave(ProjectileModel wave)
    {
        _waves.Add(wave);
    }

    /// <summary>
    /// Calls OnDestroied on each wave's BinahWave component. A failure on one wave is logged and
    /// the remaining waves still run, and the list is emptied afterwards.
    /// </summary>
    public void ClearWave()
    {
        foreach (var wave in _waves)
        {
            try
            {
                var waveObject = wave.unit.gameObject.GetComponent<BinahWave>();
                waveObject.OnDestroied();
            }
            catch(Exception e)
            {
                Debug.LogError(e);
            }
        }
        _waves.Clear();
    }
    #endregion
    #region Overload Related
    /// <summary>
    /// Returns GOLDEN when no phase object exists yet.
    /// </summary>
    public OverloadType GetCurrentPhaseOverload()
    {
        if(_phaseExecution != null)
        {
            return _phaseExecution.GetOverloadType();
        }
        return OverloadType.GOLDEN;
    }
    #endregion

    #region AnimationEvents
    public void SetDamageEvent(BinahVoidAction action)
    {
        DamageEvent = action;
    }

    public void SetAttackEndEvent(BinahVoidAction action)
    {
        AttackEndEvent = action;
    }

    public void SetAnimCalledEvent(BinahIntegerAction action)
    {
        AnimIntegerEvent = action;
    }

    public void ClearEvents()
    {
        DamageEvent = null;
        AttackEndEvent = null;
        AnimIntegerEvent = null;
    }
    /// <summary>
    /// Invoked by animation events; it does nothing when no callback is set.
    /// </summary>
    public void OnGiveDamage()
    {
        if (DamageEvent != null)
        {
            DamageEvent.Invoke();
        }
    }

    public void OnAttackEnd()
    {
        if (AttackEndEvent != null)
        {
            AttackEndEvent.Invoke();
        }
    }

    public void OnAnimEventCalled(int index)
    {
        if (AnimIntegerEvent != null)
        {
            AnimIntegerEvent.Invoke(index);
        }
    }
    #endregion

    #region Action & Queue
    /// <summary>
    /// Runs the action's OnInterrupt, EndAction and OnEnd hooks in that order before dropping it,
    /// so OnEnd still runs for an interrupted action.
    /// </summary>
    public void InterruptCurrentAction()
    {
        if (_currentAction != null)
        {
            _currentAction.OnInterrupt();
            _currentAction.EndAction();
            _currentAction.OnEnd();
            _currentAction = null;
        }
    }

    public void ClearActionQueue()
    {
        _actionQueue.Clear();
    }

    public void EnqueueAction(BinahAction action)
    {
        _actionQueue.Enqueue(action);
    }
    #endregion

    #region Rotation
    /// <summary>
    /// True only when the target shares the boss's current passage and lies within range on x, with
    /// the bound inclusive: a boss at x=5 with range 2 counts a target at 7 but not one at 7.1.
    /// With careDirection, a target behind the facing fails, while one at the same x passes.
    /// </summary>
    public bool IsInRange(UnitModel target, float range, bool careDirection = false)
    {
        if (currentPassage == null)
        {
            return false;
        }
        if(target.GetMovableNode().currentPassage != currentPassage)
        {
            return false;
        }

        float x = movable.GetCurrentViewPosition().x;
        float targetX = target.GetCurrentViewPosition().x;

        if (careDirection)
        {
            var dir = movable.GetDirection();
            if (dir == UnitDirection.RIGHT)
            {
                if (targetX < x)
                {
                    return false;
                }
            }
            else if (dir == UnitDirection.LEFT)
            {
                if (targetX > x)
                {
                    return false;
                }
            }
        }
        return Math.Abs(x - targetX) <= range;
    }

    public void LookTarget(UnitModel target)
    {
        movable.SetDirection(GetDirectionWithTarget(target));
    }

    /// <summary>
    /// Faces RIGHT unless the target lies strictly to the left, so an equal x gives RIGHT.
    /// </summary>
    public UnitDirection GetDirectionWithTarget(UnitModel target)
    {
        UnitDirection dir = UnitDirection.RIGHT;
        float x = movable.GetCurrentViewPosition().x;
        float targetX = target.GetCurrentViewPosition().x;
        if (x > targetX)
        {
            dir = UnitDirection.LEFT;
        }
        return dir;
    }



    #endregion

    #region BattleRelated
    /// <summary>
    /// Before P3, damage that leaves HP at zero or below is undone: HP is set back to 1, a 1-second
    /// recovery starts, movement stops and the phase's OnPrevSuppressed runs. In P3, or while
    /// invincible, this method changes nothing.
    /// </summary>
    public override void OnTakeDamage(UnitModel actor, DamageInfo dmg, float value)
    {
        if (IsInvincible)
        {
            return;
        }
        if(Phase != BinahPhase.P3)
        {
            if(model.hp <= 0f)
            {
                model.hp = 1f;
                _recoverTimer.StartTimer(1);
                
                MovementModule.StopByAction();
                _phaseExecution.OnPrevSuppressed();
                return;
            }
        }
    }
    /// <summary>
    /// Only workers and rabbits can damage the boss, and nothing can while it is invincible.
    /// </summary>
    public override bool CanTakeDamage(UnitModel attacker, DamageInfo dmg)
    {
        if (IsInvincible)
        {
            return false;
        }
        if(attacker is WorkerModel)
        {
            return true;
        }
        if (attacker is RabbitModel)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Creatures are never damaged. Whether the target is a living worker is recorded before the
    /// hit, so the gut effect fires only for a worker that this hit brings to zero or below. A
    /// worker that was already at 0 HP does not burst.
    /// </summary>
    public void BinahGiveDamage(UnitModel target, DamageInfo damage, bool makeGut = false)
    {
        if (target is CreatureModel)
        {
            return;
        }
        bool isWorker = target is WorkerModel && target.hp > 0;
        target.TakeDamage(model, damage);
        if (isWorker)
        {
            if (makeGut && target.hp <= 0f)
            {
                OnMakeGut(target as WorkerModel, GetDirectionWithTarget(target));
            }
        }
    }

    /// <summary>
    /// A target that already carries the wave debuff is skipped. Otherwise the debuff is added
    /// before the damage, so overlapping waves hurt the target only once while the debuff lasts.
    /// </summary>
    public void BinahWaveGiveDamage(UnitModel target, DamageInfo damage)
    {
        var buf = target.GetUnitBufByType(UnitBufType.BINAH_WAVE_DEBUF);
        if (buf != null)
        {
            // Wave can only once make damage
            return;
        }
        buf = new BinahBoss.BinahWaveDebuf(0.8f, 1f);
        target.AddUnitBuf(buf);
        BinahGiveDamage(target, damage);
    }
    #endregion
    #region UnitModel Override
    public override string GetName()
    {
        return LocalizeTextDataModel.instance.GetText("Arbiter");
    }


    /// <summary>
    /// Picks one id at random from the array and shows the battle text for it.
    /// </summary>
    public void MakeBattleDesc(int[] id)
    {
        MakeBattleDesc(BinahBoss.BinahStaticData.SelectRandomID(id));
    }

    /// <summary>
    /// Text is shown only when the boss manager has a description for this index; otherwise nothing
    /// appears.
    /// </summary>
    public void MakeBattleDesc(int index)
    {
        string desc = string.Empty;
        if(SefiraBossManager.Instance.TryGetBossDesc(SefiraEnum.BINAH, SefiraBossDescType.BATTLE, index, out desc))
        {
            AnimScript.MakeBinahText(desc);
        }
    }

    public override SoundEffectPlayer MakeSound(string src)
    {
        var player = SoundEffectPlayer.PlayOnce(src, movable.GetCurrentViewPosition());
        return player;
    }

    /// <summary>
    /// The loop sound follows the animator's transform and is parented to the animation object,
    /// with its local x and y zeroed and its z kept.
    /// </summary>
    public override SoundEffectPlayer MakeSoundLoop(string src)
    {
        var player = SoundEffectPlayer.Play(src, AnimScript.animator.transform);
        player.transform.SetParent(AnimScript.transform);
        player.transform.localPosition = new Vector3(0, 0, player.transform.localPosition.z);
        return player;
    }
    #endregion

    /// <summary>
    /// The recovery timer takes priority. While it runs, HP climbs linearly from 1 to max, and
    /// actions, phase updates and overloads all pause. When it finishes, movement is released, the
    /// invincibility of OnPrevSuppressed is lifted and the next phase begins.
    /// </summary>
    public override void OnFixedUpdate(CreatureModel creature)
    {
        // A halted boss skips movement, timers, actions and overloads entirely.
        if (_isHalted)
        {
            return;
        }
        movementModule.Execute();
        // A defense change lasts only while the return timer runs; when the timer expires, the
        // defense id goes back to DEFAULT.
        if (_defenseTimer.started)
        {
            if (_defenseTimer.RunTimer())
            {
                SetDefenseType(BinahDefenseType.DEFAULT);
            }
        }
        if (_recoverTimer.started)
        {
            // HP rises linearly with the timer rate: with maxHp 1000 and Rate 0.5, hp is 1 + 0.5 ×
            // 999 = 500.5.
            model.hp = Mathf.Lerp(1, (float)model.maxHp, _recoverTimer.Rate);
            if (_recoverTimer.RunTimer())
            {
                MovementModule.RelaseMovement();
                model.hp = model.maxHp;
                IsInvincible = false;
                MoveToNextPhase();
            }
            return;
        }
        if (_phaseExecution != null)
        {
            // Phase logic ticks before the action step on every non-recovery tick.
            _phaseExecution.FixedUpdate();
            if (_currentAction == null)
            {
                // Nearby workers become candidates for the phase's choice, and so do nearby
                // rabbits when any rabbit is enabled.
                List<UnitModel> units = new List<UnitModel>();
                var lunaticList = GetNear<WorkerModel>(false, workerSenseRange);
                foreach (var lunatic in lunaticList)
                {
                    units.Add(lunatic);
                }
                if (RabbitManager.instance.IsAnyRabbitEnabled())
                {
                    var rabbitList = GetNear<RabbitModel>(false, workerSenseRange);
                    foreach (var rabbit in rabbitList)
                    {
                        units.Add(rabbit);
                    }
                }
                // With no one nearby and nothing queued, the tick ends here, so overloads are not
                // executed on this tick either.
                if (units.Count == 0 && _actionQueue.Count == 0)
                {
                    return;
                }

                // Movement stops for the new action and is released only when the action reaches
                // ENDED. The queue wins over the phase, and this point is reached only with a
                // non-empty queue or unit list, so GetNextAction always receives at least one
                // unit.
                MovementModule.StopByAction();
                if (_actionQueue.Count == 0)
                {
                    _currentAction = _phaseExecution.GetNextAction(units);
                }
                else
                {
                    _currentAction = _actionQueue.Dequeue();
                }

                Log($"Next Action : {_currentAction.GetType()}");
            }
            else
            {
                try
                {
                    // Each tick calls only the hook that matches actionState. Once the state is
                    // ENDED, the action is finished and dropped and movement is released, so a new
                    // action can be chosen on the next tick.
                    if (_currentAction.actionState == BinahActionState.START)
                    {
                        _currentAction.OnStart();
                    }
                    else if (_currentAction.actionState == BinahActionState.EXECUTE)
                    {
                        _currentAction.OnExecute();
                    }
                    else if (_currentAction.actionState == BinahActionState.ENDED)
                    {
                        _currentAction.OnEnd();
                        _currentAction = null;
                        MovementModule.RelaseMovement();
                    }
                }
                catch (Exception e)
                {
                    // An exception leaves the action in place, so the same state is retried on the
                    // next tick after the error is logged.
                    string log = string.Empty;
                    log = string.Format("Action Error, State : {0}, ActionType : {1}\n", _currentAction.actionState, _currentAction.GetType());
                    Log(log, true);
                    Debug.LogError(e);
                }
            }
            // Every active overload runs once per tick, after the action step.
            foreach (var overload in overloads.Values)
            {
                overload.OnExecute();
            }
        }
    }


    #region HaltableOptions
    /// <summary>
    /// Freezes the fight in place. Overloads and the current action are interrupted, movement
    /// stops, the boss becomes invincible and a BinahIdle created with an infinite time becomes the
    /// current action. Creatures with a non-DEFAULT overload have it cancelled and their
    /// probability reduction cleared, while DEFAULT overloads keep running.
    /// </summary>
    public void HaltExecution()
    {
        _isHalted = true;
        InterruptClear();
        MovementModule.StopByAction();
        IsInvincible = true;
        _currentAction = new BinahIdle(this, float.PositiveInfinity, true);
        foreach (var creature in CreatureManager.instance.GetCreatureList())
        {
            if (creature.isOverloaded)
            {
                if(creature.overloadType != OverloadType.DEFAULT)
                {
                    creature.CancelOverload();
                    creature.ClearProbReduction();
                }
            }
        }
    }

    /// <summary>
    /// No HP bar is shown while halted.
    /// </summary>
    public override bool SetHpSlider(Slider slider)
    {
        if (_isHalted)
        {
            return false;
        }
        return base.SetHpSlider(slider);
    }

    public override bool IsAttackTargetable()
    {
        return !_isHalted;
    }

    public override bool IsAutoSuppressable()
    {
        return !_isHalted;
    }
    public override bool IsIndirectSuppressable()
    {
        return !_isHalted;
    }
    public override bool IsSuppressable()
    {
        return !_isHalted;
    }
    #endregion

    /// <summary>
    /// Per-frame counterpart of OnFixedUpdate: it forwards to the phase's Update unless the boss is
    /// halted or no phase exists.
    /// </summary>
    public void Update()
    {
        if (_isHalted)
        {
            return;
        }
        if (_phaseExecution != null)
        {
            _phaseExecution.Update();
        }
    }

    #endregion

    #region FirstPhase
    /// <summary>
    /// With no range given, every targetable worker in the current passage is affected. A worker
    /// without the slow buff gets a new one, and one that already has it gets Reset, so repeated
    /// calls refresh the buff rather than stack it.
    /// </summary>
    private void MakeNearSlowDown()
    {
        var near = GetNear<WorkerModel>(careDirection: false);
        foreach (var entity in near)
        {
            var b = entity.GetUnitBufByType(UnitBufType.BINAH_SLOWDOWN) as BinahNearSlowBuf;
            if (b == null)
            {
                b = new BinahNearSlowBuf(0.8f, 3f);
                entity.AddUnitBuf(b);
            }
            else
            {
                b.Reset();
            }
        }
    }
    #endregion

    #region Movement API


    public void SetSpeed(float speed = defaultSpeed)
    {
        (model as SefiraBossCreatureModel).speed = speed;
    }

    public override bool IsSensoredInPassage()
    {
        return false;
    }

    /// <summary>
    /// Drives the Move animation flag: it is off when stopped, on a vertical passage or when the
    /// next step is an elevator, and on otherwise while moving. Returns true in every case.
    /// </summary>
    public override bool UniqueMoveControl()
    {
        if (movable.IsMoving())
        {
            if(movable.currentPassage != null)
            {
                if (movable.currentPassage.type == PassageType.VERTICAL)
                {
                    AnimScript.animator.SetBool("Move", false);
                }
                else if(movable.IsNextElevator)
                {
                    AnimScript.animator.SetBool("Move", false);
                }
                else
                {
                    AnimScript.animator.SetBool("Move", true);
                }
            }
            else
            {
                AnimScript.animator.SetBool("Move", true);
            }
        }
        else
        {
            AnimScript.animator.SetBool("Move", false);
        }
        return true;
    }
    #endregion

    #region Qliphoth Manipulation API
    /// <summary>
    /// Skips a creature that has escaped, is already overloaded, belongs to the BINAH sefira, has a
    /// max work count of 0, or is an equipment kit with an owner. It also skips one of three fixed
    /// metadata ids. Only the DEFAULT type is handled; any other type passes these checks and then
    /// does nothing.
    /// </summary>
    public void MakeOverload(CreatureModel target, OverloadType type = OverloadType.DEFAULT)
    {

        if (target.IsEscaped())
        {
            return;
        }
        if (target.isOverloaded)
        {
            return; // Already OverLoaded
        }
        if(target.sefira.sefiraEnum == SefiraEnum.BINAH)
        {
            return;
        }
        if(target.GetMaxWorkCount() == 0)
        {
            return;
        }

        if(target.metaInfo.creatureKitType == CreatureKitType.EQUIP && target.kitEquipOwner != null)
        {
            return;
        }

        if(target.metadataId == 300101 || target.metadataId == 100024 || target.metadataId == 300110)
        {
            return;
        }

        switch (type)
        {
            case OverloadType.DEFAULT:
                {
                    // A creature in a working state is left alone. Otherwise its overload is
                    // activated with the boss base's QliphothOverloadLevel, and a cast effect
                    // appears one unit above its entry node.
                    if (target.IsWorkingState())
                    {
                        return;
                    }
                    target.ActivateOverload(bossBase.QliphothOverloadLevel, 60f, OverloadType.DEFAULT);

                    var node = target.GetEntryNode();
                    var effect = UnityEngine.Object.Instantiate<GameObject>(AnimScript.BinahCastDefaultOverload);
                    effect.transform.SetParent(EffectLayer.currentLayer.transform);
                    effect.transform.localScale = Vector3.one;
                    effect.transform.localRotation = Quaternion.Euler(Vector3.zero);

                    var pos = node.GetPosition();
                    pos.y += 1;

                    effect.transform.position = pos;
                    // An AutoDestroyer is added when the effect prefab lacks one, so that
                    // destroyTime can be set either way.
                    var destroyer = effect.GetComponent<AutoDestroyer>();
                    if(destroyer == null)
                    {
                        destroyer = effect.AddComponent<AutoDestroyer>();
                    }
                    destroyer.destroyTime = 15;
                    MakeSound(BinahSoundInfo.DefaultOverload);
                }
                break;
        }

    }
    #endregion

    #region Move & CoreProcess
    public void SetPhase(BinahPhase phase)
    {
        _currentPhase = phase;
    }
    /// <summary>
    /// Interrupts and drops every overload. If an action is running, it is interrupted and the
    /// queue emptied. The phase itself is left unchanged.
    /// </summary>
    public void InterruptClear()
    {
        foreach(var overload in overloads.Values)
        {
            overload.Interrupt();
        }
        overloads.Clear();
        if (_currentAction != null)
        {
            InterruptCurrentAction();
            ClearActionQueue();
        }
    }
    /// <summary>
    /// Clears overloads and actions the same way InterruptClear does, then builds the phase object
    /// from the phase value it currently holds: START gives FirstPhase, P1 gives SecondPhase and P2
    /// gives ThirdPhase. P3 keeps the current phase object. Only the P1 and P2 transitions notify
    /// the boss base.
    /// </summary>
    public void MoveToNextPhase()
    {
        foreach (var overload in overloads.Values)
        {
            overload.Interrupt();
        }
        overloads.Clear();
        if (_currentAction != null)
        {
            InterruptCurrentAction();
            ClearActionQueue();
        }
        switch (Phase)
        {
            case BinahPhase.START:
                _phaseExecution = new FirstPhase(this);
                break;
            case BinahPhase.P1:
                _phaseExecution = new SecondPhase(this);
                BossBase.OnChangePhase();
                break;
            case BinahPhase.P2:
                _phaseExecution = new ThirdPhase(this);
                BossBase.OnChangePhase();
                break;
            case BinahPhase.P3:
                break;
        }
        // When the recover buff is present, the golden body effect is turned off and on again for
        // the current phase value.
        if (model.HasUnitBuf(UnitBufType.BINAH_RECOVER))
        {
            AnimScript.TurnOffBodyEffect(OverloadType.GOLDEN);
            AnimScript.TurnOnBodyEffect(OverloadType.GOLDEN, Phase);
        }
    }
    #endregion

    #region Projectile Factory
    /// <summary>
    /// Builds a projectile from the base prefab, then attaches the animated child for its type;
    /// COLUMN also gets the speed curve. The out value is set even when attaching fails, and the
    /// returned bool reports only whether the child attached.
    /// </summary>
    public bool GenProjectile(Vector3 position, float scale, BinahProjectileType type, out BinahProjectile binahProjectile)
    {
        // 가시 하나 생성
        var obj = Prefab.LoadPrefab($"Effect/SefiraBoss/BinahBoss/BinahProjectile");
        var projectile = obj.GetComponent<BinahProjectile>();
        obj.transform.SetParent(EffectLayer.currentLayer.transform);
        obj.name = string.Format($"BinahProjectile : " + type.ToString());
        obj.transform.position = position;
        obj.transform.localScale = Vector3.one * scale;
        projectile.binah = this;
        projectile.type = type;

        string animatorScr = GetProjectileSrc(type);
        bool result = AttachProjectile(projectile, animatorScr);
        if(type == BinahProjectileType.COLUMN)
        {
            projectile.SetSpeedCurve(AnimScript.ColumnCurve);
        }
        binahProjectile = projectile;
        return result;
    }

    /// <summary>
    /// Maps THORN and COLUMN to their prefab names under PrefabFolder.
    /// </summary>
    private string GetProjectileSrc(BinahProjectileType type)
    {
        var src = string.Empty;
        switch (type)
        {
            case BinahProjectileType.THORN:
                src = "BinahThorn";
                break;
            case BinahProjectileType.COLUMN:
                src = "BinahColumn";
                break;
        }
        return src;
    }

    /// <summary>
    /// Loads the child prefab, resets its local transform under the projectile and hands its
    /// Animator to the projectile. A failure is logged and returns false.
    /// </summary>
    private bool AttachProjectile(BinahBoss.BinahProjectile projectile, string restSrc)
    {
        try
        {
            var fileName = PrefabFolder + restSrc;
            var attachment = Prefab.LoadPrefab(fileName);
            attachment.transform.SetParent(projectile.transform);
            attachment.transform.localPosition = Vector3.zero;
            attachment.transform.localScale = Vector3.one;
            attachment.transform.localRotation = Quaternion.Euler(Vector3.zero);

            var animator = attachment.GetComponent<Animator>();
            projectile.animator = animator;
        }
        catch (Exception e)
        {
            Log($"Projectile Error : {restSrc}{Environment.NewLine}{e}", true);
            return false;
        }
        return true;
    }
    #endregion

    #region Overload related
    /// <summary>
    /// Removing the old entry first keeps Dictionary.Add from throwing on a duplicate type, so the
    /// newer overload replaces the older one.
    /// </summary>
    public void AddOverload(BinahOverload overload)
    {
        var existing = GetOverload(overload.overloadType);
        if (existing != null)
        {
            overloads.Remove(existing.overloadType);
        }

        overloads.Add(overload.overloadType, overload);
    }

    public bool HasOverload()
    {
        return overloads.Count > 0;
    }

    /// <summary>
    /// Ignored while halted. If an overload of this type exists, it is destroyed and removed, and
    /// removing the last one notifies the phase through OnOverloadEnd.
    /// </summary>
    public void ClearOverload(OverloadType type)
    {
        if (_isHalted)
        {
            return;
        }
        var overload = GetOverload(type);
        if(overload != null)
        {
            overload.OnDestroy();
            overloads.Remove(overload.overloadType);
            if(overloads.Count == 0)
            {
                _phaseExecution.OnOverloadEnd();
            }
        }
    }
    #endregion

    #region Other Things
    /// <summary>
    /// Defense ids are one-based strings built from the enum value: a value of 0 becomes id "1",
    /// and 2 becomes "3".
    /// </summary>
    public void SetDefenseType(BinahDefenseType type)
    {
        int index = (int)type + 1;
        binahDefenseType = type;
        model.SetDefenseId(index.ToString());
    }

    public void SetDefenseReturnTimer(float time)
    {
        _defenseTimer.StartTimer(time);
    }

    public void CancelDefenseTimer()
    {
        _defenseTimer.StopTimer();
    }
    #endregion

    /// <summary>
    /// Ends the fight: it calls the animation's OnPrevSuppressed, stops all actions and marks the
    /// phase END. It informs the rabbit manager when rabbits are active, and reports clearing to
    /// the boss base only in the E3 Kether boss case.
    /// </summary>
    public override void OnSuppressed()
    {
        AnimScript.OnPrevSuppressed();
        InterruptCurrentAction();
        ClearActionQueue();
        SetPhase(BinahPhase.END);

        if (RabbitManager.instance.IsAnyRabbitEnabled())
        {
            RabbitManager.instance.SendBossClear();
        }

        if (SefiraBossManager.Instance.IsKetherBoss(KetherBossType.E3))
        {
            bossBase.OnCleared();
        }
    }

    /// <summary>
    /// When a COLUMN projectile hits a creature's checker, that creature is overloaded; other
    /// projectile types are ignored.
    /// </summary>
    public void OnCollision(BinahCollision collider, BinahProjectile projectile)
    {
        CreatureModel worker = collider.targetCreature;
        var type = projectile.type;
        switch (type)
        {
            case BinahProjectileType.COLUMN:
                {
                    if (worker.IsEscaped())
                    {
                        return;
                    }
                    if (worker.isOverloaded)
                    {
                        return;
                    }
                    MakeOverload(worker);
                }
                break;
        }
    }

    /// <summary>
    /// Checker-only variant: the creature gets a DEFAULT overload unless it has escaped or is
    /// already overloaded.
    /// </summary>
    public void OnCollision(BinahCollision collision)
    {
        CreatureModel worker = collision.targetCreature;
        {
            if (worker.IsEscaped())
            {
                return;
            }
            if (worker.isOverloaded)
            {
                return;
            }
            MakeOverload(worker);
        }
    }

    #region Particle Processes
    /// <summary>
    /// Spawns the arrival effect at the heart position, mirrored on x when the boss faces LEFT. The
    /// particles are tinted by overload type, with colorMax at 80% of each RGB channel and full
    /// alpha: (1, 0.5, 0) gives (0.8, 0.4, 0).
    /// </summary>
    public void OnParticleArrived(BinahOverloadClearParticle ps)
    {
        var pos = AnimScript.HeartFollower.transform.position;
        float scale = movable.currentScale;

        var obj = GameObject.Instantiate(AnimScript.BinahArrived);
        obj.transform.SetParent(EffectLayer.currentLayer.transform);
        obj.transform.position = pos;

        Vector3 vecScale = Vector3.one * scale;
        var dir = movable.GetDirection();
        if (dir == UnitDirection.LEFT)
        {
            vecScale.x = -vecScale.x;
        }
        obj.transform.localScale = vecScale;

        var particle = obj.GetComponentInChildren<ParticleSystem>();
        if(particle != null)
        {
            var color = AnimScript.GetOverloadTypeColor(ps.overloadType);
            // The main module and startColor are structs, so the tint takes effect only when
            // startColor is assigned back.
            var main = particle.main;
            var gradient = main.startColor;
            gradient.colorMin = color;
            gradient.colorMax = new Color(color.r * 0.8f, color.g * 0.8f, color.b * 0.8f);
            main.startColor = gradient;
        }

        try
        {
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }
    #endregion

    /// <summary>
    /// Returns null when no overload of that type is active.
    /// </summary>
    public BinahOverload GetOverload(OverloadType type)
    {
        BinahOverload result = null;
        overloads.TryGetValue(type, out result);
        return result;
    }

    /// <summary>
    /// Places the explosion effect at the heart position without mirroring. Multiplying the Color
    /// by 0.8 scales alpha as well, so colorMax is also 80% opaque.
    /// </summary>
    public void OnOverloadSuccessParticle(OverloadType type)
    {
        var pos = AnimScript.HeartFollower.transform.position;
        float scale = movable.currentScale;

        var obj = GameObject.Instantiate(AnimScript.BinahOverloadClearExplode);
        obj.transform.SetParent(EffectLayer.currentLayer.transform);
        obj.transform.position = pos;

        Vector3 vecScale = Vector3.one * scale;
        var dir = movable.GetDirection();
        obj.transform.localScale = vecScale;

        var particle = obj.GetComponent<ParticleSystem>();
        if (particle != null)
        {
            var color = AnimScript.GetOverloadTypeColor(type);
            var main = particle.main;
            var gradient = main.startColor;
            gradient.colorMin = color;
            gradient.colorMax = color * 0.8f;
            main.startColor = gradient;
        }

        MakeSound(BinahSoundInfo.OverloadClearAll);
    }

    /// <summary>
    /// If the gut manager yields no effect, the worker's view is simply hidden. Otherwise 3 to 8
    /// particles are shot in the given direction from the worker's ground height, since integer
    /// Random.Range excludes 9. The effect receives the worker's passage when it has one, and the
    /// worker's view is hidden afterwards.
    /// </summary>
    public void OnMakeGut(WorkerModel target, UnitDirection dir)
    {
        // Explode Gut
        var unit = target.GetWorkerUnit();

        ExplodeGutEffect gut = null;
        if (!ExplodeGutManager.instance.MakeEffects(unit.gameObject.transform.position, ref gut))
        {
            unit.gameObject.SetActive(false);
            return;
        }
        gut.particleCount = UnityEngine.Random.Range(3, 9);
        gut.ground = target.GetMovableNode().GetCurrentViewPosition().y;
        float maxY = 0;
        float minY = 0;
        gut.SetEffectSize(1f);
        gut.Shoot(ExplodeGutEffect.Directional.DIRECTION, dir);

        if (target.GetMovableNode().GetPassage() != null)
        {
            float eMaxY = 0;
            float eMinY = 0;
            target.GetMovableNode().GetPassage().GetVerticalRange(ref eMaxY, ref eMinY);
            maxY = eMaxY;
            minY = eMinY;
            gut.SetCurrentPassage(target.GetMovableNode().GetPassage());
        }

        unit.gameObject.SetActive(false);
    }
}
