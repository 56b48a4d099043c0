using System;
using System.Collections.Generic;
using GeburahBoss;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// The Geburah core: an escaped boss that fights through four phases, each choosing its actions
/// (GeburahPhaseExectuion). Each fixed step the queued action runs first, else the phase's next
/// one, through START, EXECUTE and ENDED. Before the fourth phase, lethal damage holds it at 1 hp:
/// the phase then queues its shift, whose end moves to the next phase at full hp. Beaten in the
/// fourth phase, it falls (END). Damage taken in a phase fills the damage gauge
/// (damageCalculator), and each time it is full the phase's fill event runs. The actions hang
/// their handlers on the animator's events (damage, attack end, numbered events) here.
/// </summary>
public class GeburahCoreScript : CreatureBase
{
    public const float defaultSpeed = 4.8f;
    public const string PrefabFolder = "Effect/SefiraBoss/GeburahProjectile/";
    public const float bloodyTreeCoolTime = 30f;

    /// <summary>
    /// Damage taken in the phase, against the amount that fills the gauge.
    /// </summary>
    public class DamageCalculator
    {
        private float _maxDamage = 1f;
        private float _curDamage;

        public void SetMaxDamage(float max)
        {
            _maxDamage = Mathf.Max(1f, max);
        }

        public void CurDamageInit()
        {
            _curDamage = 0f;
        }

        /// <summary>
        /// True when the damage fills the gauge, which then starts over.
        /// </summary>
        public bool AddDamage(float value)
        {
            _curDamage += value;
            if (_curDamage >= _maxDamage)
            {
                _curDamage -= _maxDamage;
                return true;
            }
            return false;
        }
    }

    public DamageCalculator damageCalculator = new DamageCalculator();

    private GeburahBossBase _bossBase;
    private GeburahPhase _phase = GeburahPhase.START;
    private GeburahPhaseExectuion _phaseExecution;
    private Queue<GeburahAction> _actionQueue = new Queue<GeburahAction>();
    private GeburahAction _currentAction;
    private bool _isInvincible;
    private Timer _bloodyTreeTimer = new Timer();

    private GeburahActionMethod _damageFillEvent;
    private GeburahActionMethod _damageEvent;
    private GeburahActionMethod _attackEndEvent;
    private GeburahEventCalled _eventCalled;

    public static void Log(string log, bool isError = false)
    {
        if (isError)
        {
            Debug.LogError("[GeburahCore] " + log);
        }
        else
        {
            Debug.Log("[GeburahCore] " + log);
        }
    }

    public GeburahBossBase BossBase
    {
        get { return _bossBase; }
    }

    public GeburahCoreAnim AnimScript
    {
        get { return Unit == null ? null : Unit.animTarget as GeburahCoreAnim; }
    }

    public GeburahPhase Phase
    {
        get { return _phase; }
    }

    public bool IsInvincible
    {
        get { return _isInvincible; }
        set { _isInvincible = value; }
    }

    public void SetBossBase(GeburahBossBase bossBase)
    {
        _bossBase = bossBase;
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        if (AnimScript == null)
        {
            return;
        }
        // The view's parts come with its prefab; without them the core fights unseen.
        try
        {
            AnimScript.SetScript(this);
        }
        catch (Exception e)
        {
            Log("view not set: " + e.Message, true);
        }
    }

    public override void OnStageStart()
    {
        SetSpeed(defaultSpeed);
        model.SetDefenseId("1");
        MoveToNextPhase();
    }

    public override string GetName()
    {
        return LocalizeTextDataModel.instance.GetText("gebura_name");
    }

    #region phase

    public void SetPhase(GeburahPhase phase)
    {
        _phase = phase;
        if (AnimScript != null)
        {
            try
            {
                AnimScript.SetPhase(phase);
            }
            catch (Exception e)
            {
                Log("view phase not set: " + e.Message, true);
            }
        }
    }

    /// <summary>
    /// Drops what the core was doing and builds the next phase (START builds the first) at full
    /// hp.
    /// </summary>
    public void MoveToNextPhase()
    {
        InterruptCurrentAction();
        ClearActionQueue();
        switch (_phase)
        {
            case GeburahPhase.START:
                _phaseExecution = new FirstPhase(this);
                break;
            case GeburahPhase.P1:
                _phaseExecution = new SecondPhase(this);
                break;
            case GeburahPhase.P2:
                _phaseExecution = new ThirdPhase(this);
                break;
            case GeburahPhase.P3:
                _phaseExecution = new FourthPhase(this);
                break;
            default:
                return;
        }
        model.hp = model.maxHp;
        Log("Phase " + _phase);
    }

    public void SetDamageFillEvent(GeburahActionMethod action)
    {
        _damageFillEvent = action;
    }

    #endregion

    #region actions

    public void EnqeueAction(GeburahAction action)
    {
        _actionQueue.Enqueue(action);
    }

    public void ClearActionQueue()
    {
        _actionQueue.Clear();
    }

    /// <summary>
    /// The action in progress ends at once, its end cleanup run.
    /// </summary>
    public void InterruptCurrentAction()
    {
        if (_currentAction != null)
        {
            GeburahAction action = _currentAction;
            _currentAction = null;
            action.EndAction();
            action.OnEnd();
        }
    }

    public override void OnFixedUpdate(CreatureModel creature)
    {
        if (_bloodyTreeTimer.started)
        {
            _bloodyTreeTimer.RunTimer();
        }
        if (_phase == GeburahPhase.END || _phaseExecution == null)
        {
            return;
        }
        _phaseExecution.FixedUpdate();
        GeburahAction action = _currentAction;
        // A failing action is logged and ended, so that the core goes on to the next one.
        try
        {
            if (action == null)
            {
                action = _actionQueue.Count > 0 ? _actionQueue.Dequeue() : _phaseExecution.GetNextAction(GetNearUnits());
                if (action == null)
                {
                    return;
                }
                _currentAction = action;
                Log("Next Action : " + action.GetType().Name);
            }
            switch (action.actionState)
            {
                case GeburahActionState.START:
                    action.OnStart();
                    break;
                case GeburahActionState.EXECUTE:
                    action.OnExecute();
                    break;
                case GeburahActionState.ENDED:
                    _currentAction = null;
                    action.OnEnd();
                    break;
            }
        }
        catch (Exception e)
        {
            Log("Action Error : " + (action == null ? "choosing the next action" : action.actionState + " " + action.GetType().Name), true);
            Debug.LogException(e);
            if (action != null)
            {
                action.EndAction();
            }
        }
    }

    public void Update()
    {
        if (_phaseExecution != null && _phase != GeburahPhase.END)
        {
            _phaseExecution.Update();
        }
    }

    #endregion

    #region animation events

    public void SetDamageInvoked(GeburahActionMethod action)
    {
        _damageEvent = action;
    }

    public void SetAttackEndInvoked(GeburahActionMethod action)
    {
        _attackEndEvent = action;
    }

    public void SetEventCalledInvoked(GeburahEventCalled action)
    {
        _eventCalled = action;
    }

    public void ClearDamageInvoked()
    {
        _damageEvent = null;
    }

    public void ClearAttackEndInvoked()
    {
        _attackEndEvent = null;
    }

    public void ClearEventInvoked()
    {
        _eventCalled = null;
    }

    public void OnDamage()
    {
        if (_damageEvent != null)
        {
            _damageEvent();
        }
    }

    public void OnAttackEnd()
    {
        if (_attackEndEvent != null)
        {
            _attackEndEvent();
        }
    }

    public void OnAnimEventCalled(int index)
    {
        if (_eventCalled != null)
        {
            _eventCalled(index);
        }
    }

    #endregion

    #region targets

    /// <summary>
    /// The workers and rabbits in the core's passage that can be attacked.
    /// </summary>
    public List<UnitModel> GetNearUnits()
    {
        List<UnitModel> units = new List<UnitModel>();
        if (currentPassage == null)
        {
            return units;
        }
        foreach (MovableObjectNode node in currentPassage.GetEnteredTargets(movable))
        {
            UnitModel unit = node.GetUnit();
            if ((unit is WorkerModel || unit is RabbitModel) && unit.IsAttackTargetable() && !units.Contains(unit))
            {
                units.Add(unit);
            }
        }
        return units;
    }

    /// <summary>
    /// The units of list within front ahead of the core and rear behind it.
    /// </summary>
    public List<UnitModel> GetRangedTargets(List<UnitModel> list, float front, float rear)
    {
        List<UnitModel> targets = new List<UnitModel>();
        float x = movable.GetCurrentViewPosition().x;
        bool right = movable.GetDirection() == UnitDirection.RIGHT;
        foreach (UnitModel unit in list)
        {
            float dx = unit.GetCurrentViewPosition().x - x;
            if (!right)
            {
                dx = -dx;
            }
            if (dx <= front && dx >= -rear)
            {
                targets.Add(unit);
            }
        }
        return targets;
    }

    /// <summary>
    /// Whether target stands in the core's passage within range of it.
    /// </summary>
    public bool IsInRange(UnitModel target, float range)
    {
        if (currentPassage == null || target.GetMovableNode().currentPassage != currentPassage)
        {
            return false;
        }
        return Mathf.Abs(movable.GetCurrentViewPosition().x - target.GetCurrentViewPosition().x) <= range;
    }

    public void LookTarget(UnitModel target)
    {
        movable.SetDirection(GetDirectionWithTarget(target));
    }

    /// <summary>
    /// A target at the same x counts as RIGHT.
    /// </summary>
    public UnitDirection GetDirectionWithTarget(UnitModel target)
    {
        return movable.GetCurrentViewPosition().x > target.GetCurrentViewPosition().x ? UnitDirection.LEFT : UnitDirection.RIGHT;
    }

    public Sefira GetCurrentStandingSefira()
    {
        Sefira sefira = movable.GetCurrentStandingSefira();
        return sefira ?? SefiraManager.instance.GetSefira(SefiraEnum.GEBURAH);
    }

    /// <summary>
    /// An opened department other than current, drawn at random; current when there is none.
    /// </summary>
    public Sefira GetRandomMoveSefira(Sefira current)
    {
        List<Sefira> list = new List<Sefira>();
        foreach (Sefira sefira in PlayerModel.instance.GetOpenedAreaList())
        {
            if (sefira != current && sefira.sefiraPassage != null && !list.Contains(sefira))
            {
                list.Add(sefira);
            }
        }
        return list.Count == 0 ? current : list[Random.Range(0, list.Count)];
    }

    #endregion

    #region damage

    /// <summary>
    /// The damage of an attack of attackType in the current phase. hit counts the hits of the
    /// attack: a later hit of the orchestra is its last, heavier one.
    /// </summary>
    public List<DamageInfo> GetDamageInfo(int attackType, int hit)
    {
        List<DamageInfo> list = new List<DamageInfo>();
        switch (_phase)
        {
            case GeburahPhase.P1:
                if (attackType == 0 || attackType == 2)
                {
                    list.Add(GeburahStaticInfo.P1_SpiderMom);
                }
                if (attackType == 1 || attackType == 2)
                {
                    list.Add(GeburahStaticInfo.P1_OneBad);
                }
                break;
            case GeburahPhase.P2:
                if (attackType == 0)
                {
                    list.Add(GeburahStaticInfo.P2_Nullthing);
                }
                else
                {
                    list.Add(hit > 0 ? GeburahStaticInfo.P2_OrchestraLast : GeburahStaticInfo.P2_Orchestra);
                }
                break;
            case GeburahPhase.P3:
                list.Add(GeburahStaticInfo.P3_LongBird);
                break;
            case GeburahPhase.P4:
                list.Add(GeburahStaticInfo.GetP4RandomDamage());
                break;
        }
        return list;
    }

    /// <summary>
    /// Only workers and rabbits hurt the core, and not while it is invincible or its action
    /// refuses damage.
    /// </summary>
    public override bool CanTakeDamage(UnitModel attacker, DamageInfo dmg)
    {
        if (_isInvincible || _phase == GeburahPhase.END)
        {
            return false;
        }
        if (_currentAction != null && !_currentAction.CanTakeDamage())
        {
            return false;
        }
        return attacker is WorkerModel || attacker is RabbitModel;
    }

    public override void OnTakeDamage(UnitModel actor, DamageInfo dmg, float value)
    {
        if (_phase != GeburahPhase.P4 && model.hp <= 0f)
        {
            model.hp = 1f;
            InterruptCurrentAction();
            _phaseExecution.OnPrevSuppressed();
            return;
        }
        if (damageCalculator.AddDamage(value) && _damageFillEvent != null)
        {
            _damageFillEvent();
        }
    }

    public override void OnSuppressed()
    {
        InterruptCurrentAction();
        ClearActionQueue();
        SetPhase(GeburahPhase.END);
        MakeBattleDesc(GeburahStaticInfo.Id_Dead);
        if (AnimScript != null)
        {
            AnimScript.SetTarget(null);
            AnimScript.PlayDeadMotion();
        }
        if (RabbitManager.instance.IsAnyRabbitEnabled())
        {
            RabbitManager.instance.SendBossClear();
        }
        if (SefiraBossManager.Instance.IsKetherBoss(KetherBossType.E2))
        {
            _bossBase.OnCleared();
        }
    }

    /// <summary>
    /// Creatures are never hurt by the core. With makeGut, a worker the hit kills bursts.
    /// </summary>
    public void GeburahGiveDamage(UnitModel target, DamageInfo damage, bool makeGut = false)
    {
        if (target is CreatureModel || damage == null)
        {
            return;
        }
        bool living = target.hp > 0f;
        target.TakeDamage(model, damage);
        if (makeGut && living && target.hp <= 0f && target is WorkerModel)
        {
            MakeGut(target as WorkerModel);
        }
    }

    private void MakeGut(WorkerModel target)
    {
        WorkerUnit unit = target.GetWorkerUnit();
        ExplodeGutEffect gut = null;
        if (ExplodeGutManager.instance != null && unit != null && ExplodeGutManager.instance.MakeEffects(unit.transform.position, ref gut))
        {
            gut.particleCount = Random.Range(3, 9);
            gut.ground = target.GetMovableNode().GetCurrentViewPosition().y;
            gut.SetEffectSize(1f);
            gut.Shoot(ExplodeGutEffect.Directional.DIRECTION, GetDirectionWithTarget(target));
            if (target.GetMovableNode().GetPassage() != null)
            {
                gut.SetCurrentPassage(target.GetMovableNode().GetPassage());
            }
        }
        if (unit != null)
        {
            unit.gameObject.SetActive(false);
        }
    }

    public void OnProjectileGiveDamage(UnitModel target, GeburahProjectile projectile)
    {
        GeburahGiveDamage(target, projectile.damageInfo, projectile.projectileType == ProjectileType.BLOODYTREE);
    }

    /// <summary>
    /// The core lands among the units around position: each within the arrival range is hit.
    /// </summary>
    public void MimicriNearDamage(Vector3 position)
    {
        foreach (UnitModel unit in GetNearUnits())
        {
            float dx = unit.GetCurrentViewPosition().x - position.x;
            if (dx <= GeburahStaticInfo.MimicriArriveRange.front && dx >= -GeburahStaticInfo.MimicriArriveRange.rear)
            {
                GeburahGiveDamage(unit, GeburahStaticInfo.MimicriArriveDamage, true);
            }
        }
    }

    #endregion

    #region weapons

    public bool CanStartBloodyTree()
    {
        return !_bloodyTreeTimer.started;
    }

    public void OnStartBloodyTreeTimer()
    {
        _bloodyTreeTimer.StartTimer(bloodyTreeCoolTime);
    }

    /// <summary>
    /// A weapon of the type thrown from origin; false when its look could not be made (the
    /// projectile is still made).
    /// </summary>
    public bool GenProjectile(Transform origin, ProjectileType type, out GeburahProjectile projectile)
    {
        GameObject obj = Prefab.LoadPrefab(PrefabFolder + "GeburahProjectile");
        obj.name = "GeburahProjectile : " + type;
        obj.transform.SetParent(EffectLayer.currentLayer.transform);
        obj.transform.position = origin.position;
        obj.transform.localScale = Vector3.one;
        projectile = obj.GetComponent<GeburahProjectile>();
        projectile.geburah = this;
        projectile.projectileType = type;
        try
        {
            GameObject look = Prefab.LoadPrefab(PrefabFolder + "Geburah" + type);
            look.transform.SetParent(obj.transform);
            look.transform.localPosition = Vector3.zero;
            look.transform.localScale = Vector3.one;
            look.transform.localRotation = Quaternion.Euler(Vector3.zero);
            projectile.animator = look.GetComponent<Animator>();
        }
        catch (Exception e)
        {
            Log("Projectile Error : " + type + Environment.NewLine + e, true);
            return false;
        }
        return true;
    }

    public GeburahTeleport MakeTeleprot()
    {
        GameObject obj = Prefab.LoadPrefab(PrefabFolder + "GeburahTeleport");
        obj.transform.SetParent(EffectLayer.currentLayer.transform);
        GeburahTeleport teleport = obj.GetComponent<GeburahTeleport>();
        teleport.geburah = this;
        return teleport;
    }

    /// <summary>
    /// A slash over target.
    /// </summary>
    public void MakeSlash(UnitModel target)
    {
        GameObject slash = Prefab.LoadPrefab(PrefabFolder + "GeburahSlash" + Random.Range(0, 2));
        float scale = target.GetMovableNode().currentScale;
        Vector3 position = target.GetCurrentViewPosition();
        position.y += scale * 1.5f;
        position.z -= 1f;
        slash.transform.SetParent(EffectLayer.currentLayer.transform);
        slash.transform.position = position;
        slash.transform.localScale = Vector3.one * 2f * scale;
        slash.transform.localRotation = Quaternion.Euler(0f, 0f, Random.Range(0f, 360f));
    }

    #endregion

    #region lines

    public void MakeBattleDesc(int[] ids)
    {
        MakeBattleDesc(GeburahStaticInfo.SelectRandomID(ids));
    }

    public void MakeBattleDesc(int id)
    {
        string desc;
        if (!SefiraBossManager.Instance.TryGetBossDesc(SefiraEnum.GEBURAH, SefiraBossDescType.BATTLE, id, out desc))
        {
            return;
        }
        Debug.Log("[SefiraBoss] " + desc);
        if (AnimScript == null)
        {
            return;
        }
        try
        {
            AnimScript.MakeGeburahText(desc);
        }
        catch (Exception e)
        {
            Log("line not shown: " + e.Message, true);
        }
    }

    #endregion

    #region movement and state

    public void SetSpeed(float speed)
    {
        (model as SefiraBossCreatureModel).speed = speed;
    }

    public override bool IsSensoredInPassage()
    {
        return false;
    }

    /// <summary>
    /// The core moves its own way: the move animation is off on vertical passages and before an
    /// elevator.
    /// </summary>
    public override bool UniqueMoveControl()
    {
        if (AnimScript == null)
        {
            return true;
        }
        bool moving = movable.IsMoving();
        if (moving && movable.currentPassage != null)
        {
            moving = movable.currentPassage.type != PassageType.VERTICAL && !movable.IsNextElevator;
        }
        AnimScript.animator.SetBool("Move", moving);
        return true;
    }

    public override bool SetHpSlider(Slider slider)
    {
        return _phase != GeburahPhase.END && base.SetHpSlider(slider);
    }

    public override bool IsAttackTargetable()
    {
        return _phase != GeburahPhase.END;
    }

    #endregion
}
