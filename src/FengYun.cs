/*
 * Drives a creature that sits contained until its qliphoth counter runs out, then transforms and
 * roams as an escaped ghoul. While contained, the counter drops on bad or normal work results and
 * on every tenth recorded non-execution staff death, and it is set to zero while an escaped Yin is
 * near its room. Once escaped, UniqueEscape runs each frame as a state machine keyed on the
 * animation script's current state: move and attack, cast then howl, charge along the passage, and
 * fall groggy after enough damage during a charge. Animation events (GiveDamage, EndAttack,
 * EndEating) and notice callbacks feed back into the same shared timers, the tracked Yin/Yang
 * target and the damage total.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FengYun : CreatureBase, IObserver
{
    private const int _MAX_QLIPHOTH = 3;
    /// <summary>
    /// Mental given back to the agent whose work ends in the outcome with skill id 2, in
    /// OnFinishWork.
    /// </summary>
    private const float _RECOVERY_MENTAL = 15.0f;

    /// <summary>
    /// Waits passed to the charge, cast and attack timers; UniqueEscape only leaves a state when
    /// the matching timer's RunTimer returns true.
    /// </summary>
    private const float _CHARGE_COOLDOWN = 15f;
    private const float _CASTING_DELAY = 6f;
    private const float _ATTACK_DELAY = 1.5f;

    /// <summary>
    /// Damage taken while in the CHARGE state that sends the creature into GROGGY for
    /// _GROGGY_DELAY.
    /// </summary>
    private const float _MAXIMUM_ACCUMULATE_DMG = 100f;
    private const float _GROGGY_DELAY = 6f;

    private const RwbpType _DMG_TYPE = RwbpType.R;
    private const float _DMG_AMOUNT = 23f;

    /// <summary>
    /// Chance passed to Prob when a work ends with a normal feeling state.
    /// </summary>
    private const int _PROB_SUB_QLIPHOTH = 30;
    /// <summary>
    /// The counter drops once for every multiple of this many recorded deaths.
    /// </summary>
    private const int _NUM_WORKER_DEAD = 10;

    /// <summary>
    /// Maximum distance between this creature's room position and an escaped Yin's view position
    /// that zeroes the counter.
    /// </summary>
    private const float _DISTANCE_YIN_YANG = 15f;
    /// <summary>
    /// Fraction of maxHp restored per successful charge hit; with maxHp 1000 that is 100 hp.
    /// </summary>
    private const float _RECOVERY_GHOUL_HP = 0.1f;

    private FengYunAnim _animScript;

    private Timer _chargeCooldownTimer = new Timer();
    private Timer _castingTimer = new Timer();
    private Timer _groggyTimer = new Timer();
    private Timer _attackTimer = new Timer();

    /// <summary>
    /// Escaped Yin or Yang being chased; while it is null, SetDst falls back to Geburah waypoints
    /// or random roaming.
    /// </summary>
    private YinAndYangBase _targetCreature;

    private Yin _yin;
    private Yang _yang;

    /// <summary>
    /// Only grows during CHARGE and only resets at the groggy threshold or in ParamInit, so damage
    /// from an earlier charge carries into the next one.
    /// </summary>
    private float _accumulatedDmg;

    /// <summary>
    /// Deaths already counted, so a repeated notice for the same worker is ignored; only
    /// OnStageStart clears it, not ParamInit.
    /// </summary>
    private List<WorkerModel> _deadWorkers = new List<WorkerModel>();

    /// <summary>
    /// Nearest worker chosen when an attack starts; ATTACK keeps facing it.
    /// </summary>
    private UnitModel _attackTarget;
    private Sefira _openedGeburah;
    /// <summary>
    /// Reset by ParamInit and Escape, so the tenth-death rule counts only deaths since the last
    /// escape or reset.
    /// </summary>
    private int _workerDeadCount;

    public FengYun() : base()
    {
    }

    /// <summary>
    /// Resets all combat state; it calls _animScript.Init, so OnViewInit must have run first.
    /// </summary>
    public override void ParamInit()
    {
        base.ParamInit();
        _targetCreature = null;

        _chargeCooldownTimer.StopTimer();

        _accumulatedDmg = 0f;

        _attackTarget = null;
        _attackTimer.StopTimer();
        _attackTimer.autoStop = false;
        _groggyTimer.StopTimer();

        _openedGeburah = null;

        _animScript.Init();

        _workerDeadCount = 0;
    }

    /// <summary>
    /// Links the model and the animation script both ways so animation events can call back into
    /// this script.
    /// </summary>
    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        _animScript = unit.animTarget as FengYunAnim;
        _animScript.SetScript(this);
    }

    /// <summary>
    /// Order matters: the dead list is cleared and state reset before Yin/Yang are found, notices
    /// are subscribed and the opened Geburah is looked up.
    /// </summary>
    public override void OnStageStart()
    {
        base.OnStageStart();
        _deadWorkers.Clear();
        ParamInit();

        // Scans every creature and keeps the Yin and Yang scripts, which the suppression handler
        // and CheckNearByRoom use.
        foreach (CreatureModel c in CreatureManager.instance.GetCreatureList())
        {
            if (c.script is Yin)
            {
                _yin = (Yin)c.script;
            }
            else if (c.script is Yang)
            {
                _yang = (Yang)c.script;
            }
        }

        SetObserver(true);

        // Only the first opened sefira with the GEBURAH enum is kept; if none is open, SetDst
        // skips straight to random roaming.
        Sefira[] sefiras = SefiraManager.instance.GetOpendSefiraList();
        foreach (Sefira s in sefiras)
        {
            if (s.sefiraEnum == SefiraEnum.GEBURAH)
            {
                _openedGeburah = s;
                break;
            }
        }
    }

    /// <summary>
    /// Removes the same four notice subscriptions added at stage start.
    /// </summary>
    public override void OnStageEnd()
    {
        base.OnStageEnd();
        ParamInit();
        SetObserver(false);
    }

    public override void OnFixedUpdate(CreatureModel creature)
    {
        base.OnFixedUpdate(creature);

        // Only Yin is checked here, so an escaped Yang nearby does not zero the counter.
        if (CheckNearByRoom(_yin))
        {
            model.SetQliphothCounter(0);
        }
    }

    public override void OnReleaseWork(UseSkill skill)
    {
        base.OnReleaseWork(skill);
        // A BAD feeling state always lowers the counter, NORM lowers it only when Prob succeeds,
        // and any other state never does.
        if (model.GetFeelingState() == CreatureFeelingState.BAD
            || (model.GetFeelingState() == CreatureFeelingState.NORM && Prob(_PROB_SUB_QLIPHOTH)))
        {
            model.SubQliphothCounter();
        }
    }

    public override void OnFinishWork(UseSkill skill)
    {
        base.OnFinishWork(skill);
        if (skill.skillTypeInfo.id == 2)  // 성공 시
        {
            skill.agent.RecoverMental(_RECOVERY_MENTAL);
        }
    }

    /// <summary>
    /// Starts the charge cooldown and attack timers, then issues the first destination.
    /// </summary>
    public override void Escape()
    {
        base.Escape();
        model.Escape();
        _workerDeadCount = 0;

        _chargeCooldownTimer.StartTimer(_CHARGE_COOLDOWN);
        _attackTimer.StartTimer(_ATTACK_DELAY);

        SetDst();
    }

    public override void OnTakeDamage(UnitModel actor, DamageInfo dmg, float value)
    {
        base.OnTakeDamage(actor, dmg, value);

        // Example: hits of 60 then 45 during one charge total 105, which reaches 100, so the total
        // resets to 0 and the creature turns groggy.
        if (_animScript.GetCurState() == FengYunAnim.CURSTATE.CHARGE)
        {
            _accumulatedDmg += value;

            if (_accumulatedDmg >= _MAXIMUM_ACCUMULATE_DMG)
            {
                _accumulatedDmg = 0;
                _animScript.SetCurState(FengYunAnim.CURSTATE.GROGGY);
                _groggyTimer.StartTimer(_GROGGY_DELAY);
            }
        }
    }

    public override void ActivateQliphothCounter()
    {
        base.ActivateQliphothCounter();
        // The escape itself happens later, when the transform animation calls EndTransformEvent.
        _animScript.SetCurState(FengYunAnim.CURSTATE.TRANSFORM);
    }

    public override void OnSuppressed()
    {
        base.OnSuppressed();
        // Clears the current movement command so the dying creature stops walking.
        model.ClearCommand();
        _animScript.SetCurState(FengYunAnim.CURSTATE.DIE);
    }

    public override void OnReturn()
    {
        base.OnReturn();
        ParamInit();
        // Resets the counter after ParamInit so a returned creature starts contained with a full
        // counter.
        model.ResetQliphothCounter();
    }

    // animator state에서 매 프레임 호출되는 함수
    public override void UniqueEscape()
    {
        // Each case reads the animation script's state; branches are tried in order, so a ready
        // charge beats an attack.
        base.UniqueEscape();

        switch (_animScript.GetCurState())
        {
            case FengYunAnim.CURSTATE.NONE:
            case FengYunAnim.CURSTATE.MOVE:
                {
                    // A cast needs a passage, at least one encountered worker and a finished
                    // charge cooldown.
                    if (currentPassage != null && model.GetNearWorkerEncounted().Count > 0 && _chargeCooldownTimer.RunTimer())
                    {
                        _animScript.SetCurState(FengYunAnim.CURSTATE.CAST);
                        _castingTimer.StartTimer(_CASTING_DELAY);
                    }
                    else if (currentPassage != null && _attackTimer.RunTimer())
                    {
                        // The target creature within 1 tile wins over the nearest living worker
                        // within 3 tiles.
                        if (CheckTargetCreatureInAtkRange(1f))
                        {
                            _animScript.SetCurState(FengYunAnim.CURSTATE.ATTACK);
                            model.ClearCommand();
                            // Faces right when the target's x is greater than its own and left
                            // otherwise, including when both are equal.
                            movable.SetDirection((_targetCreature.model.GetCurrentViewPosition().x
                                - movable.GetCurrentViewPosition().x) > 0 ? UnitDirection.RIGHT : UnitDirection.LEFT);
                        }
                        else if ((_attackTarget = GetAttackTargetInRange()) != null)
                        {
                            _animScript.SetCurState(FengYunAnim.CURSTATE.ATTACK);
                            model.ClearCommand();
                            movable.SetDirection((_attackTarget.GetCurrentViewPosition().x
                                - movable.GetCurrentViewPosition().x) > 0 ? UnitDirection.RIGHT : UnitDirection.LEFT);
                        }
                        else
                        {
                            // A new destination is issued only when no command is running, so an
                            // existing path is not restarted every frame.
                            if (model.GetCreatureCurrentCmd() == null)
                                SetDst();
                            _animScript.SetCurState(FengYunAnim.CURSTATE.MOVE);
                        }
                    }
                    break;
                }
            case FengYunAnim.CURSTATE.ATTACK:
                {
                    // During an attack only a cast can break in; otherwise the creature keeps
                    // facing its target. The looser 4-tile range keeps it facing a creature that
                    // has drifted slightly, and EndAttack ends the state.
                    if (currentPassage != null && model.GetNearWorkerEncounted().Count > 0 && _chargeCooldownTimer.RunTimer())
                    {
                        _animScript.SetCurState(FengYunAnim.CURSTATE.CAST);
                        _castingTimer.StartTimer(_CASTING_DELAY);
                    }
                    else if (CheckTargetCreatureInAtkRange(4f))
                    {
                        movable.SetDirection((_targetCreature.model.GetCurrentViewPosition().x
                                - movable.GetCurrentViewPosition().x) > 0 ? UnitDirection.RIGHT : UnitDirection.LEFT);
                    }
                    else if (_attackTarget != null)
                    {
                        movable.SetDirection((_attackTarget.GetCurrentViewPosition().x
                                - movable.GetCurrentViewPosition().x) > 0 ? UnitDirection.RIGHT : UnitDirection.LEFT);
                    }
                    break;
                }
            case FengYunAnim.CURSTATE.CAST:
                {
                    // Stays in CAST until the casting timer's RunTimer returns true, then switches
                    // to HOWL.
                    if (_castingTimer.RunTimer())
                    {
                        _animScript.SetCurState(FengYunAnim.CURSTATE.HOWL);
                    }
                    break;
                }
            case FengYunAnim.CURSTATE.CHARGE:
                {
                    // A hit switches to EAT; leaving the passage cancels the charge through
                    // ResetChargeCooldown. Otherwise the charge goes on until the move command
                    // from Charge ends.
                    if (currentPassage != null && SuccessCharge())
                    {
                        _animScript.SetCurState(FengYunAnim.CURSTATE.EAT);
                        _animScript.ghoulAnim.GetComponent<FengYunGhoulAnimEventHandler>().StopRunLoopSound();
                    }
                    else if (currentPassage == null)
                    {
                        ResetChargeCooldown();
                    }
                    break;
                }
            case FengYunAnim.CURSTATE.GROGGY:
                {
                    if (_groggyTimer.RunTimer())
                    {
                        // Flips the facing direction before charging, so the next charge runs the
                        // opposite way from the one that was stopped.
                        movable.SetDirection((model.GetDirection() == UnitDirection.LEFT)
                            ? UnitDirection.RIGHT : UnitDirection.LEFT);
                        Charge();
                        _animScript.SetCurState(FengYunAnim.CURSTATE.HOWL);
                    }
                    break;
                }
        }
    }

    #region 자유행동-액션
    /// <summary>
    /// Clears any running command first, then attaches the end callback to the command MoveToNode
    /// just created.
    /// </summary>
    private void MoveTo(MapNode node, CreatureCommand.OnCommandEnd func)
    {
        model.ClearCommand();
        model.MoveToNode(node);

        CreatureCommand cureCmd = model.GetCurrentCommand();
        cureCmd.SetEndCommand(func);
    }

    private void MoveTo(MovableObjectNode movableNode, CreatureCommand.OnCommandEnd func)
    {
        model.ClearCommand();
        model.MoveToMovable(movableNode);

        CreatureCommand cureCmd = model.GetCurrentCommand();
        cureCmd.SetEndCommand(func);
    }

    /// <summary>
    /// Passes itself as the end callback, so each arrival picks the next destination and the
    /// creature keeps moving until another command replaces this one.
    /// </summary>
    private void SetDst()
    {
        if (_targetCreature != null)
        {
            MoveTo(_targetCreature.movable, SetDst);
        }
        else if (_openedGeburah != null)
        {
            MoveTo(_openedGeburah.GetRandomWayPoint(), SetDst);
        }
        else
        {
            MoveTo(MapGraph.instance.GetRoamingNodeByRandom(), SetDst);
        }
    }
    #endregion

    #region 애니메이션 이벤트
    /// <summary>
    /// Animation event: deals 23 R damage to the target creature within 4 tiles, otherwise to the
    /// nearest living worker within 3 tiles.
    /// </summary>
    public void GiveDamage()
    {
        if (CheckTargetCreatureInAtkRange(4f))
        {
            _targetCreature.model.TakeDamage(new DamageInfo(_DMG_TYPE, _DMG_AMOUNT));
        }
        else if (GetAttackTargetInRange() != null)
        {
            GetAttackTargetInRange().TakeDamage(new DamageInfo(_DMG_TYPE, _DMG_AMOUNT));
        }
    }

    public void EndAttack()
    {
        // Restarts the attack delay. Setting NONE with the command cleared leaves the next
        // UniqueEscape tick to choose the next attack once the timer allows.
        _attackTimer.StartTimer(_ATTACK_DELAY);
        if (CheckTargetCreatureInAtkRange(1f))
        {
            _animScript.SetCurState(FengYunAnim.CURSTATE.NONE);
            model.ClearCommand();
        }
        else if (GetAttackTargetInRange() == null)
        {
            _animScript.SetCurState(FengYunAnim.CURSTATE.MOVE);
            SetDst();
        }
        else
        {
            _animScript.SetCurState(FengYunAnim.CURSTATE.NONE);
            model.ClearCommand();
        }
    }

    public void EndEating()
    {
        // Eating ends a charge the same way reaching the passage end does.
        ResetChargeCooldown();
    }
    #endregion

    #region 돌진
    public void Charge()
    {
        // With no passage or no nodes, no move command is issued and the state is left unchanged.
        if (currentPassage == null) return;

        // Sorts a copy, so the passage's own node list keeps its order.
        List<MapNode> nodes = new List<MapNode>(currentPassage.GetNodeList());
        if (nodes.Count <= 0) return;

        nodes.Sort(MapNode.CompareByX);

        MapNode targetNode = null;
        // After sorting with MapNode.CompareByX, the last node is taken when facing RIGHT and the
        // first otherwise; arriving there calls ResetChargeCooldown.
        if (model.GetDirection() == UnitDirection.RIGHT)
        {
            targetNode = nodes[nodes.Count - 1];
        }
        else
        {
            targetNode = nodes[0];
        }

        MoveTo(targetNode, ResetChargeCooldown);
    }

    private void ResetChargeCooldown()
    {
        // Stops the ghoul's running loop sound, restarts the cooldown, returns to MOVE and picks a
        // new destination, in that order.
        _animScript.ghoulAnim.GetComponent<FengYunGhoulAnimEventHandler>().StopRunLoopSound();
        _chargeCooldownTimer.StartTimer(_CHARGE_COOLDOWN);
        _animScript.SetCurState(FengYunAnim.CURSTATE.MOVE);
        SetDst();
    }

    private bool SuccessCharge()
    {
        // This range is in raw view units and, unlike the other range checks, is not scaled by
        // movable.currentScale.
        float range = 1f;

        var unitList = currentPassage.GetEnteredTargets();
        List<UnitModel> enteredTarget = new List<UnitModel>();

        foreach (MovableObjectNode node in unitList)
        {
            UnitModel unitModel = node.GetUnit();
            float distance = unitModel.GetCurrentViewPosition().x
                - movable.GetCurrentViewPosition().x;
            // Only units strictly ahead of the facing direction and less than 1 unit away qualify;
            // facing right at x=5, a unit at 5.4 is taken and one at 4.8 is not.
            if (model.GetDirection() == UnitDirection.LEFT
                && distance < 0f && distance > -range)
            {
                enteredTarget.Add(unitModel);
            }
            else if (model.GetDirection() == UnitDirection.RIGHT
                && distance > 0f && distance < range)
            {
                enteredTarget.Add(unitModel);
            }
        }

        if (enteredTarget.Count > 0)
        {
            float distance = range;
            UnitModel target = null;
            // Picks the closest candidate, skipping contained creatures and dead workers; every
            // candidate is already under 1 unit away, so the first remaining one always sets a
            // target.
            foreach (UnitModel node in enteredTarget)
            {
                // 근접 타겟이 탈주하지 않은 환상체인 경우 무시
                if (node is CreatureModel && (node as CreatureModel).state != CreatureState.ESCAPE)
                    continue;

                // 근접 타겟이 죽은 경우 무시
                if (node is WorkerModel && (node as WorkerModel).IsDead())
                    continue;

                float curDist = Mathf.Abs(
                    node.GetCurrentViewPosition().x - movable.GetCurrentViewPosition().x);

                if (curDist < distance)
                {
                    distance = curDist;
                    target = node;
                }
            }

            if (target != null)
            {
                // The hit deals 250 R damage, then heals 10% of maxHp clamped to maxHp; hp 950 of
                // 1000 becomes 1000, not 1050.
                target.TakeDamage(new DamageInfo(RwbpType.R, 250));

                model.hp = Mathf.Clamp(model.hp + model.maxHp * _RECOVERY_GHOUL_HP,
                    0, model.maxHp);

                // 공격으로 직원이 사망할 경우, 가스 이펙트 생성
                if (target.hp <= 0)
                {
                    if (target is WorkerModel)
                    {
                        WorkerModel targetWorker = target as WorkerModel;

                        ExplodeGutEffect effect = null;
                        WorkerUnit worker = targetWorker.GetWorkerUnit();

                        if (worker == null) return false;

                        if (ExplodeGutManager.instance.MakeEffects(worker.gameObject.transform.position, ref effect))
                        {
                            // The int overload of Random.Range excludes its maximum, giving 3 to 8
                            // particles.
                            effect.particleCount = UnityEngine.Random.Range(3, 9);
                            effect.ground = targetWorker.GetMovableNode().GetCurrentViewPosition().y;
                            float w = 0f;
                            float w2 = 0f;
                            effect.SetEffectSize(1f);
                            effect.Shoot(ExplodeGutEffect.Directional.CENTRAL);
                            if (targetWorker.GetMovableNode().GetPassage() != null)
                            {
                                targetWorker.GetMovableNode().GetPassage().GetVerticalRange(ref w, ref w2);
                                effect.SetCurrentPassage(targetWorker.GetMovableNode().GetPassage());
                            }
                        }
                        // The dead worker's object is hidden whether or not MakeEffects produced
                        // an effect.
                        worker.gameObject.SetActive(false);
                    }
                }
                // Returns true for any hit, including one on a creature or on a worker who
                // survives.
                return true;
            }
            return false;
        }
        else
        {
            return false;
        }
    }
    #endregion

    #region 보조
    private WorkerModel GetAttackTargetInRange(float range = 3f)
    {
        // The range is in tiles and scaled by the view scale; range 3 at scale 1.5 reaches 4.5
        // view units.
        float tileSize = movable.currentScale;
        float viewRange = range * tileSize;

        float myPos = movable.GetCurrentViewPosition().x;
        List<WorkerModel> workers = model.GetNearWorkerEncounted();

        WorkerModel target = null;
        float distance = float.MaxValue;

        foreach (WorkerModel worker in workers)
        {
            if (worker.IsDead()) continue;

            float workerPos = worker.GetCurrentViewPosition().x;
            float diff = Mathf.Abs(myPos - workerPos);
            if (diff <= viewRange)
            {
                // The strict comparison keeps the earlier worker when two are equally close.
                if (diff < distance)
                {
                    target = worker;
                    distance = Mathf.Abs(myPos - workerPos);
                }
            }
        }

        return target;
    }

    private bool CheckTargetCreatureInAtkRange(float range = 1f)
    {
        // A target on a different passage never counts as in range, however close its x position.
        if (_targetCreature == null ||
            currentPassage != _targetCreature.currentPassage) return false;

        float tileSize = movable.currentScale;
        float viewRange = range * tileSize;

        float myPos = movable.GetCurrentViewPosition().x;
        float dist = Mathf.Abs(myPos - _targetCreature.model.GetCurrentViewPosition().x);

        if (dist <= viewRange)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Hides the monk model, shows the ghoul, escapes, then sets MOVE after Escape has issued its
    /// first destination.
    /// </summary>
    private void EndTransformEvent()
    {
        _animScript.monkAnim.gameObject.SetActive(false);
        _animScript.ghoulAnim.gameObject.SetActive(true);
        Escape();
        _animScript.SetCurState(FengYunAnim.CURSTATE.MOVE);
    }

    private bool CheckNearByRoom(YinAndYangBase y)
    {
        if (y == null) return false;

        // True only while this creature is not escaped and the given creature is, within
        // _DISTANCE_YIN_YANG of this creature's room.
        if (model.state != CreatureState.ESCAPE
            && y.model.state == CreatureState.ESCAPE
            && Vector2.Distance(model.Unit.room.transform.position, y.model.GetCurrentViewPosition()) <= _DISTANCE_YIN_YANG)
        {
            return true;
        }
        return false;
    }

    private void SetObserver(bool b)
    {
        if (b)
        {
            Notice.instance.Observe(NoticeName.OnEscape, this);
            Notice.instance.Observe(NoticeName.OnCreatureSuppressed, this);
            Notice.instance.Observe(NoticeName.OnAgentDead, this);
            Notice.instance.Observe(NoticeName.OnOfficerDie, this);
        }
        else
        {
            Notice.instance.Remove(NoticeName.OnEscape, this);
            Notice.instance.Remove(NoticeName.OnCreatureSuppressed, this);
            Notice.instance.Remove(NoticeName.OnAgentDead, this);
            Notice.instance.Remove(NoticeName.OnOfficerDie, this);
        }
    }
    #endregion

    #region IObserver
    /// <summary>
    /// Escape and suppression notices are handled whether or not this creature has escaped; death
    /// notices count only while it is contained.
    /// </summary>
    void IObserver.OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.OnEscape
            || notice == NoticeName.OnCreatureSuppressed)
        {
            CreatureModel c = param[0] as CreatureModel;
            if (c.script is YinAndYangBase)
            {
                if (notice == NoticeName.OnEscape)
                {
                    // The first escaped Yin or Yang becomes the target, and a second escape does
                    // not replace it.
                    if (_targetCreature == null)
                    {
                        _targetCreature = c.script as YinAndYangBase;
                    }
                }
                else if (notice == NoticeName.OnCreatureSuppressed)
                {
                    if (_targetCreature == c.script)
                    {
                        _targetCreature = null;
                    }

                    // After any Yin or Yang suppression, the partner becomes the target if it is
                    // still escaped, even when the suppressed one was not the target.
                    if (c.script is Yin && _yang != null && _yang.model.state == CreatureState.ESCAPE)
                    {
                        _targetCreature = _yang;
                    }
                    else if (c.script is Yang && _yin != null && _yin.model.state == CreatureState.ESCAPE)
                    {
                        _targetCreature = _yin;
                    }
                }
            }
        }
        else if(!model.IsEscaped())
        {
            if (notice == NoticeName.OnAgentDead)
            {
                AgentModel agent = param[0] as AgentModel;
                // Missing agents, executions and deaths already recorded are not counted.
                if (agent == null) return;
                else if (agent.DeadType == DeadType.EXECUTION) return;
                else if (_deadWorkers.Contains(agent))
                    return;

                _deadWorkers.Add(agent);
                // Pre-increment makes the 10th, 20th and later recorded deaths each lower the
                // counter by one.
                if (++_workerDeadCount % _NUM_WORKER_DEAD == 0)
                {
                    model.SubQliphothCounter();
                }
            }
            else if (notice == NoticeName.OnOfficerDie)
            {
                OfficerModel officer = param[0] as OfficerModel;
                // Officer deaths share the dead list and the count with agent deaths, so the two
                // add up toward the same multiple of ten.
                if (officer == null) return;
                else if (officer.DeadType == DeadType.EXECUTION) return;
                else if (_deadWorkers.Contains(officer))
                    return;

                _deadWorkers.Add(officer);
                if (++_workerDeadCount % _NUM_WORKER_DEAD == 0)
                {
                    model.SubQliphothCounter();
                }
            }
        }
    }
    #endregion

}
