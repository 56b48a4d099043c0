/*
 * Implements a creature that protects a chosen agent, heals workers near it, and can split into a
 * group of child creatures spread over opened areas. A request runs from ExecuteRequest to
 * ActivateSkill, then to a coroutine that waits until the agent stands on a passage and gives it a
 * buff, then to an attack animation whose end (OnAttackEnd) teleports the creature beside the
 * agent and starts a 120 second protection timer. While that timer runs, OnFixedUpdate follows or
 * patrols around the agent and triggers periodic heals, and EndSkill undoes everything. Notices
 * about worker deaths and suppressed creatures move the Qliphoth counter, and MakeBlackCorps
 * spawns children whose suppression is tracked in _blackCorps until the last one ends the whole
 * creature. The file also holds the buff classes, the uncontrollable action, and the ApostleData
 * save record.
 */
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Xml.Linq;
using UnityEngine.Serialization;
using System.Linq;


/// <summary>
/// _corpState is the shared mode flag: None means idle and workable, Follow and Patrol mean a
/// protection skill is running, and Escape is the only value that makes the suppression queries
/// return true.
/// </summary>
public class PinkCorps : CreatureBase, IObserver
{
    public enum PinkCorpsState { Pink, Black }
    public enum CorpsState { Follow, Patrol, Escape, None }
    public delegate void PinkCorpsAction();
    public class BlackCorpsData
    {
        public long id;
        public ChildCreatureModel child;
        public SefiraEnum sefira;
    }

    /// <summary>
    /// Agents below this level get the love buff and lose control; agents at or above it get the
    /// protect buff and stay controllable.
    /// </summary>
    const int loveBufLevel = 3;
    /// <summary>
    /// Number of distinct non-execution worker deaths needed to take one point off the Qliphoth
    /// counter.
    /// </summary>
    const int _workerDeadCount = 5;
    const int _blackCorpGenCount = 4;
    /// <summary>
    /// The protection skill lasts this many seconds of OnFixedUpdate ticks, counted from the
    /// teleport in TeleportNear.
    /// </summary>
    const float _protectionBufTime = 120f;
    const float _recoverHpValue = 12f;
    const float _recoverMentalValue = 12f;
    /// <summary>
    /// Compared against a squared distance, so a value of 1 means a distance of 1 either way.
    /// </summary>
    const float _followMaxDistance = 1f;
    /// <summary>
    /// Seconds between heal pulses while a skill is running.
    /// </summary>
    const float _recoverFreq = 10f;

    /// <summary>
    /// The agent being protected; CloseSkill reads it to remove the buff, so it must stay set until
    /// EndSkill has run.
    /// </summary>
    private AgentModel _currentSkillTarget = null;
    private CorpsState _corpState = CorpsState.Follow;

    private Timer _protectionBufTimer = new Timer();
    private Timer _patrolDelayTimer = new Timer();
    private Timer _recoverTimer = new Timer();
    private PinkCorpsState _state = PinkCorpsState.Pink;

    private MinMax _patrolDelay = new MinMax(3, 5);

    /// <summary>
    /// Counts down from _workerDeadCount and is refilled each time it reaches zero; see
    /// SubDeadCounter.
    /// </summary>
    private int _workerDeadCounter = _workerDeadCount;
    /// <summary>
    /// Remembers workers already counted so that one death reported twice is not counted twice.
    /// </summary>
    private List<WorkerModel> _deadWorkers = new List<WorkerModel>();
    /// <summary>
    /// Live child creatures keyed by their instanceId; the main creature is suppressed when this
    /// becomes empty through OnBlackCropsSuppressed.
    /// </summary>
    private Dictionary<long, BlackCorpsData> _blackCorps = new Dictionary<long, BlackCorpsData>();
    /// <summary>
    /// Suppressed children kept only so ClearCorps can still hide their game objects after they
    /// leave _blackCorps.
    /// </summary>
    private List<ChildCreatureModel> _removed = new List<ChildCreatureModel>();

    private PinkCorpsAction _currentAttackEndAction;
    /// <summary>
    /// Cleared while the heal animation plays so follow and patrol logic stops moving;
    /// RecoverAnimEnd sets it back.
    /// </summary>
    private bool _isMoveAllowed = true;
    
    public PinkCorpsState State
    {
        get
        {
            return _state;
        }
        set
        {
            OnSetState(value);
        }
    }

    public PinkCorpsAnim AnimScript
    {
        get; private set;
    }

    static public void Log( string log, bool isError = false )
    {
    }

    public override void OnStageRelease()
    {
        SetObserver(false);
    }

    /// <summary>
    /// The particle shape is scaled by width / pivotScale and the object by pivotScale, so the
    /// emitter spans exactly the passage width. Example: width 10 and scale 2 give a shape scale of
    /// 5 and an object scale of 2, for 10 units in all. The effect is centred horizontally on the
    /// passage by starting at the left node and adding half the width, and nothing is created when
    /// the pivot is not on a passage.
    /// </summary>
    static public GameObject MakeHeartEffect(int type, MovableObjectNode pivot)
    {
        PassageObjectModel currentPassage = pivot.GetPassage();
        if (currentPassage == null)
        {
            return null;
        }

        GameObject obj = null;
        string srcName = string.Empty;
        switch (type)
        {
            case 0:
                {
                    srcName = "Effect/Creature/PinkCorps/PinkCorps_Recover";
                    break;
                }
            case 1:
                {
                    srcName = "Effect/Creature/PinkCorps/PinkCorps_Attack_Normal";
                    break;
                }
            case 2:
                {
                    srcName = "Effect/Creature/PinkCorps/PinkCorps_Attack_Power";
                    break;
                }
        }
        obj = Prefab.LoadPrefab(srcName);
        obj.transform.SetParent(EffectLayer.currentLayer.transform);

        float pivotScale = pivot.currentScale;
        float width = currentPassage.GetWidth();
        MapNode left = currentPassage.GetLeft();

        Vector3 spawnPos = left.GetPosition();
        spawnPos.x += width * 0.5f;

        ParticleSystem particle = obj.GetComponent<ParticleSystem>();
        ParticleSystem.ShapeModule shape = particle.shape;
        shape.scale = new Vector3(width / pivotScale, 1, 1);
        obj.transform.localPosition = spawnPos;
        obj.transform.localScale = Vector3.one * pivotScale;
        return obj;
    }

    public void MakeTeleportEffect()
    {
        string src = "Effect/Creature/PinkCorps/PinkCorps_Teleport";
        GameObject obj = Prefab.LoadPrefab(src);
        obj.transform.SetParent(EffectLayer.currentLayer.transform);
        obj.transform.localScale = Vector3.one * movable.currentScale;
        obj.transform.localPosition = movable.GetCurrentViewPosition();
        obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
        MakeSound("Attack");
    }

    public void MakeAppearEffect(MovableObjectNode target)
    {
        string src = "Effect/Creature/PinkCorps/PinkCorps_Appear";
        GameObject obj = Prefab.LoadPrefab(src);
        obj.transform.SetParent(EffectLayer.currentLayer.transform);
        obj.transform.localScale = Vector3.one * target.currentScale;
        obj.transform.localPosition = target.GetCurrentViewPosition();
        obj.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }
    
    /// <summary>
    /// Subscribes or unsubscribes the three notices handled in OnNotice; OnStageStart turns it on
    /// and OnStageRelease turns it off, so the calls stay paired.
    /// </summary>
    private void SetObserver(bool listen)
    {
        if (listen)
        {
            Notice.instance.Observe(NoticeName.OnAgentDead, this);
            Notice.instance.Observe(NoticeName.OnOfficerDie, this);
            Notice.instance.Observe(NoticeName.OnCreatureSuppressed, this);
        }
        else
        {
            Notice.instance.Remove(NoticeName.OnAgentDead, this);
            Notice.instance.Remove(NoticeName.OnOfficerDie, this);
            Notice.instance.Remove(NoticeName.OnCreatureSuppressed, this);
        }
    }

    /// <summary>
    /// Resets counters, the dead-worker list and the children for a new stage; _corpState starts as
    /// None so the creature can be worked on.
    /// </summary>
    public override void OnStageStart()
    {
        _workerDeadCounter = _workerDeadCount;
        _deadWorkers.Clear();
        _isMoveAllowed = true;
        _corpState = CorpsState.None;
        ClearCorps();
        SetObserver(true);
    }

    public override void OnViewInit(CreatureUnit unit)
    {
        base.OnViewInit(unit);
        AnimScript = unit.animTarget as PinkCorpsAnim;
        AnimScript.SetScript(this);
    }


    /// <summary>
    /// Restores the creature after it returns to its room: it reactivates the unit object that
    /// MakeBlackCorps hid, resets the animation and the Qliphoth counter, and hides any remaining
    /// children.
    /// </summary>
    public override void OnReturn()
    {
        _isMoveAllowed = true;
        _workerDeadCounter = _workerDeadCount;
        _corpState = CorpsState.None;

        if (!Unit.gameObject.activeInHierarchy)
        {
            Unit.gameObject.SetActive(true);
        }
        AnimScript.ResetAnim();
        ClearCorps();
        model.ResetQliphothCounter();
        AnimScript.animator.ResetTrigger("Reset");
    }

    /// <summary>
    /// Does nothing unless the protection timer is running, which happens only after TeleportNear,
    /// so the wait between activation and teleport is idle. When the timer expires, or when the
    /// target has started its own work (currentSkill not null), EndSkill runs. CloseSkill then sets
    /// _corpState to None, so the switch below finds no case for the rest of that tick.
    /// </summary>
    public override void OnFixedUpdate(CreatureModel creature)
    {
        if (_protectionBufTimer.started)
        {
            if (_protectionBufTimer.RunTimer())
            {
                EndSkill();
                return;
            }
        }
        else
        {
            return;
        }
        if (_currentSkillTarget?.currentSkill != null)
        {
            EndSkill();
        }
        switch (_corpState)
        {
            case CorpsState.Follow:
                {
                    FollowUpdate();
                    break;
                }
            case CorpsState.Patrol:
                {
                    PatrolUpdate();
                    break;
                }
        }
    }

    /// <summary>
    /// Stops both timers and movement and clears commands before CloseSkill, so no leftover order
    /// or heal pulse fires after the skill is removed.
    /// </summary>
    public void EndSkill()
    {
        _recoverTimer.StopTimer();
        _protectionBufTimer.StopTimer();
        movable.StopMoving();
        model.ClearCommand();
        CloseSkill();
    }

    /// <summary>
    /// Each tick it heals on schedule, then stops moving once within range of the target or starts
    /// walking to it when idle. If the target is on a different passage, the creature is placed
    /// directly on the target's node instead of walking, with a teleport effect only when it was
    /// itself on a passage.
    /// </summary>
    private void FollowUpdate()
    {
        if(_currentSkillTarget == null)
        {
            EndSkill();
            return;
        }

        RecoverUpdate();
        if (!_isMoveAllowed)
        {
            return;
        }
        MovableObjectNode _currentTargetNode = _currentSkillTarget.GetMovableNode();
        if ((movable.GetCurrentViewPosition() - _currentTargetNode.GetCurrentViewPosition()).sqrMagnitude < _followMaxDistance)
        {
            movable.StopMoving();
        }
        else if (!movable.IsMoving())
        {
            movable.MoveToMovableNode(_currentTargetNode, false);
        }

        if (_currentTargetNode.GetPassage() != movable.GetPassage())
        {
            if(currentPassage != null)
            {
                MakeTeleportEffect();
            }
            movable.Assign(_currentTargetNode);
        }
    }

    /// <summary>
    /// Walks to a random node on its current passage, then waits for a delay drawn from
    /// _patrolDelay before it can pick another one. While that delay timer is started, no new move
    /// is issued.
    /// </summary>
    private void PatrolUpdate()
    {
        if (_currentSkillTarget == null)
        {
            EndSkill();
            return;
        }

        RecoverUpdate();
        if (!_isMoveAllowed)
        {
            return;
        }

        if (_patrolDelayTimer.started)
        {
            if (_patrolDelayTimer.RunTimer())
            {

            }
        }
        else if (!movable.IsMoving())
        {
            movable.MoveToMovableNode(currentPassage.GetRandomMovableNode(), false);

            _patrolDelayTimer.StartTimer(_patrolDelay.GetRandomFloat());
        }
    }

    /// <summary>
    /// The first call only starts the 10 second timer. Each expiry stops the creature, blocks
    /// movement until RecoverAnimEnd, restarts the timer and plays animation 0, which is the heal
    /// attack.
    /// </summary>
    private void RecoverUpdate()
    {
        if (!_recoverTimer.started)
        {
            _recoverTimer.StartTimer(_recoverFreq);
        }
        else
        {
            if(_recoverTimer.RunTimer())
            {
                movable.StopMoving();
                _isMoveAllowed = false;
                _recoverTimer.StartTimer(_recoverFreq);
                AnimScript.Attack(0);
            }
        }
    }

    public void OnSetState(PinkCorpsState state)
    {
        this._state = state;
    }

    /// <summary>
    /// Relabels the third command button as protection work, with its own icon and localized text.
    /// </summary>
    public override void OnOpenCommandWindow(Button[] buttons)
    {
        Image current = buttons[2].transform.Find("Icon").GetComponent<Image>();
        current.sprite = CommandWindow.CommandWindow.CurrentWindow.Work_Protection;

        Assets.Scripts.UI.Utils.LocalizeTextLoadScript text = null;
        text = buttons[2].transform.Find("WorkName").GetComponent<Assets.Scripts.UI.Utils.LocalizeTextLoadScript>();
        text.SetText("ProtectionWork");
    }

    /// <summary>
    /// Work type 3 does not start normal work; it opens the request UI so the player can pick an
    /// agent through ExecuteRequest.
    /// </summary>
    public override bool HasUniqueCommandAction(int workType)
    {
        if(workType == 3)
        {
            TryRequest();
            return true;
        }
        return false;
    }

    public void TryRequest()
    {
        AnimScript.OpenRequestUI();
        Log( "Open Window" );
    }

    public void ExecuteRequest(AgentModel target)
    {
        Log("Activate Skill " + target.GetUnitName());
        ActivateSkill(target);
    }

    /// <summary>
    /// Every request spends one Qliphoth point first. If that brings the counter to exactly 0, the
    /// skill is not applied, so a request made at counter 1 only triggers the counter change.
    /// </summary>
    private void ActivateSkill(AgentModel target)
    {
        model.SubQliphothCounter();
        if (model.qliphothCounter == 0)
        {
            return;
        }

        _currentSkillTarget = target;
        
        AnimScript.StartCoroutine(AddBufRoutine(target));
    }

    /// <summary>
    /// Removes the buff from the target and, in patrol mode, gives control back only if an
    /// uncontrollable action is set. It then plays the death animation and returns the mode to
    /// None, which makes the creature workable again.
    /// </summary>
    private void CloseSkill()
    {
        if (_currentSkillTarget == null) return;

        UnitBuf buf = _currentSkillTarget.GetUnitBufByType(UnitBufType.PINKCORPSBUF);
        _currentSkillTarget.RemoveUnitBuf(buf);
        if(_corpState == CorpsState.Patrol)
        {
            if (_currentSkillTarget.unconAction != null)
            {
                _currentSkillTarget.GetControl();
            }
        }
        Log("Close Skill");
        RoomEscapeSpriteOff();
        _corpState = CorpsState.None;
        AnimScript.DeadAnim();
    }

    public void RequestReturn()
    {
        TeleportReturn();
        AnimScript.ResetAnim();
    }
    
    /// <summary>
    /// Lands on a random side (50/50 left or right) of the target at a random offset. Starting the
    /// protection timer here is what enables OnFixedUpdate's follow and patrol logic.
    /// </summary>
    private void TeleportNear(UnitModel targetUnit)
    {
        MovableObjectNode _currentTargetNode = targetUnit.GetMovableNode();
        UnitDirection verDir = UnitDirection.RIGHT;

        if (UnityEngine.Random.value <= 0.5f)
        {
            verDir = UnitDirection.LEFT;
        }
        MakeTeleportEffect();
        movable.Assign(_currentTargetNode.GetSideMovableNode(verDir, UnityEngine.Random.value));
        _protectionBufTimer.StartTimer(_protectionBufTime);
        RoomEscapeSpriteOn();
    }

    private void TeleportReturn()
    {
        movable.SetCurrentNode(model.roomNode);
        movable.SetDirection(UnitDirection.RIGHT);
    }

    /// <summary>
    /// Returns false while the agent is off any passage, which makes AddBufRoutine retry. Example:
    /// a level 2 agent gets the love buff, loses control and patrols with a fresh patrol delay; a
    /// level 3 agent gets the protect buff and is followed.
    /// </summary>
    private bool AddBuf(AgentModel target)
    {
        if(target.GetMovableNode().GetPassage() != null)
        {
            if (target.level < loveBufLevel)
            {
                _corpState = CorpsState.Patrol;
                target.AddUnitBuf(new PinkCorpsLoveBuf(target, this));
                target.LoseControl();
                target.SetUncontrollableAction(new PinkCorpsUncontrollable(target));
                Log("Uncontrollable");

                _patrolDelayTimer.StartTimer(_patrolDelay.GetRandomFloat());
                return true;
            }
            else
            {
                _corpState = CorpsState.Follow;
                target.AddUnitBuf(new PinkCorpsProtectBuf(target, this));
                Log("Normal");
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Retries every 0.2 seconds until AddBuf succeeds, then starts the teleport animation, so an
    /// agent in transit is buffed only once it reaches a passage.
    /// </summary>
    private IEnumerator AddBufRoutine(AgentModel target)
    {
        while (!AddBuf(target))
        {
            yield return new WaitForSeconds(0.2f);
        }
        OnReadyForTeleport();
        yield break;
    }

    public void OnReadyForTeleport()
    {
        AnimScript.Attack(1);
    }

    /// <summary>
    /// Only attack type 1, the teleport animation started by OnReadyForTeleport, leads to a
    /// teleport; other types end without action here.
    /// </summary>
    public void OnAttackEnd(int attackType)
    {
        if (attackType == 1)
        {
            TeleportNear(_currentSkillTarget);
        }
    }

    public void RecoverAnimEnd()
    {
        _isMoveAllowed = true;
    }

    /// <summary>
    /// Adds 12 HP and 12 mental to each target and caps at the maximum. Example: HP 95 of 100
    /// becomes 107 and is clamped to 100. Agents also get both recover effects, and one heart
    /// effect and sound play for the whole pulse.
    /// </summary>
    public void RecoverGlobal()
    {
        List<WorkerModel> healTargets = GetHealTargets();
        foreach (WorkerModel worker in healTargets)
        {
            worker.hp += _recoverHpValue;
            worker.hp = worker.hp > worker.maxHp ? worker.maxHp : worker.hp;
            worker.mental += _recoverMentalValue;
            worker.mental = worker.mental > worker.maxMental ? worker.maxMental : worker.mental;

            if (worker is AgentModel)
            {
                (worker as AgentModel).MakeRecoverEffect(true);
                (worker as AgentModel).MakeRecoverEffect(false);
            }
        }
        MakeRecoverHeartEffect();
        MakeSound("Attack");
    }

    private void MakeRecoverHeartEffect()
    {
        MakeHeartEffect(0, movable);
    }

    /// <summary>
    /// Collects living, attack-targetable workers among the units GetEnteredTargets returns for
    /// this passage, each listed once; with no current passage the list is empty.
    /// </summary>
    private List<WorkerModel> GetHealTargets()
    {
        List<WorkerModel> healTargets = new List<WorkerModel>();
        if (currentPassage != null)
        {
            foreach (MovableObjectNode node in currentPassage.GetEnteredTargets(movable))
            {

                UnitModel unit = node.GetUnit();
                if (!(unit is WorkerModel))
                {
                    continue;
                }
                WorkerModel worker = unit as WorkerModel;

                if (worker.IsDead())
                {
                    continue;
                }
                if (!worker.IsAttackTargetable())
                {
                    continue;
                }
                if(healTargets.Contains(worker))
                {
                    continue;
                }
                healTargets.Add(worker);
            }
        }

        return healTargets;
    }

    public override void ActivateQliphothCounter()
    {
        AnimScript.ChangeToBlack();
    }

    /// <summary>
    /// Picks a spawn passage in the sefira, skipping inactive, vertical and employee passages, the
    /// creature's own passage, and passages whose map object is missing or a short hub. If none
    /// qualify, it picks from every passage of the sefira.
    /// </summary>
    PassageObjectModel GetRandomPassage(Sefira sefira)
    {
        List<PassageObjectModel> list = new List<PassageObjectModel>();
        List<PassageObjectModel> totalList = sefira.passageList;
        foreach (PassageObjectModel passage in totalList)
        {
            if(!passage.isActivate)
            {
                continue;
            }
            if (passage.type == PassageType.VERTICAL)
            {
                continue;
            }
            if (passage.type == PassageType.EMPLOYEE)
            {
                continue;
            }
            if(passage == movable.currentPassage)
            {
                continue;
            }
            if(SefiraMapLayer.instance.GetPassageObject(passage) == null)
            {
                continue;
            }
            if (SefiraMapLayer.instance.GetPassageObject(passage).type == SpaceObjectType.HUBSHORT)
            {
                continue;
            }
            if(list.Contains(passage))
            {
                continue;
            }
            list.Add(passage);
        }

        if(list.Count == 0)
        {
            return totalList[UnityEngine.Random.Range(0, totalList.Count)];
        }
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    /// <summary>
    /// A work session that ended in the BAD feeling state costs one Qliphoth point.
    /// </summary>
    public override void OnWorkCoolTimeEnd(CreatureFeelingState oldState)
    {
        if(oldState == CreatureFeelingState.BAD)
        {
            model.SubQliphothCounter();
        }
    }

    /// <summary>
    /// Completing P-type work costs one Qliphoth point.
    /// </summary>
    public override void OnSkillGoalComplete(UseSkill skill)
    {
        if(skill.skillTypeInfo.rwbpType == RwbpType.P)
        {
            model.SubQliphothCounter();
        }
    }

    /// <summary>
    /// Ignored once the counter is at or below zero or while escaped. Agent and officer deaths
    /// count toward SubDeadCounter unless they were executions or the worker was already counted. A
    /// suppressed creature restores one point only if its HP is at or below zero or its script is
    /// RedShoes, and never for ordeal or child creatures.
    /// </summary>
    public void OnNotice(string notice, params object[] param)
    {
        if(model.qliphothCounter <= 0)
        {
            return;
        }
        if(model.IsEscaped())
        {
            return;
        }
        if (notice == NoticeName.OnAgentDead)
        {
            AgentModel agent = param[0] as AgentModel;
            if (agent == null)
            {
                return;
            }
            if (agent.DeadType == DeadType.EXECUTION)
            {
                return;
            }
            if (_deadWorkers.Contains(agent))
            {
                return;
            }
            _deadWorkers.Add(agent);
            SubDeadCounter();
        }
        else if (notice == NoticeName.OnOfficerDie)
        {
            OfficerModel agent = param[0] as OfficerModel;
            if (agent == null)
            {
                return;
            }
            if (agent.DeadType == DeadType.EXECUTION)
            {
                return;
            }
            if (_deadWorkers.Contains(agent))
            {
                return;
            }
            _deadWorkers.Add(agent);
            SubDeadCounter();
        }
        else if( notice == NoticeName.OnCreatureSuppressed)
        {
            CreatureModel creature = param[0] as CreatureModel;
            if (creature == null)
            {
                return;
            }
            if (creature.hp > 0 && !(creature.script is RedShoes))
            {
                return;
            }
            if (creature is OrdealCreatureModel)
            {
                return;
            }
            if (creature is ChildCreatureModel)
            {
                return;
            }
            model.AddQliphothCounter();
        }
    }

    /// <summary>
    /// Example: starting from 5, the fifth counted death brings it to 0, refills it to 5 and takes
    /// one Qliphoth point, so ten deaths take two.
    /// </summary>
    private void SubDeadCounter()
    {
        if ((_workerDeadCounter -= 1) == 0)
        {
            _workerDeadCounter = _workerDeadCount;
            model.SubQliphothCounter();
        }
    }

    /// <summary>
    /// Work and the work window are available only while no protection skill runs.
    /// </summary>
    public override bool IsWorkable()
    {
        return _corpState == CorpsState.None;
    }

    public override bool OnOpenWorkWindow()
    {
        return _corpState == CorpsState.None;
    }

    public override bool HasRoomCounter()
    {
        return true;
    }

    public override bool IsSuppressable()
    {
        return _corpState == CorpsState.Escape;
    }

    public override bool IsSensoredInPassage()
    {
        return _corpState == CorpsState.Escape;
    }

    public override bool IsAutoSuppressable()
    {
        return _corpState == CorpsState.Escape;
    }

    public override bool IsSuppressableByRoom()
    {
        return false;
    }

    /// <summary>
    /// Returns null without creating anything while the game is stopped; otherwise the child starts
    /// at the origin's node and escapes at once.
    /// </summary>
    public override ChildCreatureModel MakeChildCreature(UnitModel origin)
    {
        if(GameManager.currentGameManager.state == GameState.STOP)
        {
            return null;
        }
        long container = model.AddChildCreatureModel();
        ChildCreatureModel child = model.GetChildCreatureModel(container);
        child.GetMovableNode().Assign(origin.GetMovableNode());
        child.Unit.init = true;
        child.Escape();
        return child;
    }

    /// <summary>
    /// Hides every live and suppressed child, swallowing exceptions from children whose unit or
    /// game object cannot be reached, then empties both collections.
    /// </summary>
    private void ClearCorps()
    {
        foreach(KeyValuePair<long, BlackCorpsData> pair in _blackCorps)
        {
            try
            {
                GameObject targetObj = pair.Value.child.Unit.gameObject;
                targetObj.SetActive(false);
            }
            catch(Exception)
            {

            }
        }
        foreach (ChildCreatureModel model in _removed)
        {
            try
            {
                GameObject targetObj = model.Unit.gameObject;
                targetObj.SetActive(false);
            }
            catch (Exception)
            {

            }
        }
        _removed.Clear();
        _blackCorps.Clear();
    }

    public bool GetBlackCorpsData(long id, out BlackCorpsData output)
    {
        return _blackCorps.TryGetValue(id, out output);
    }

    /// <summary>
    /// Moves the child to _removed so ClearCorps can still hide it. The main creature is suppressed
    /// only when the removal empties _blackCorps, so each id counts once.
    /// </summary>
    public void OnBlackCropsSuppressed(long id)
    {
        if (_blackCorps.ContainsKey(id))
        {
            _removed.Add(_blackCorps[id].child);
            if (_blackCorps.Remove(id))
            {
                if (_blackCorps.Count == 0)
                {
                    model.Suppressed();
                }
            }
        }
    }

    /// <summary>
    /// Spawns four children, each from a different randomly chosen opened area while more than one
    /// is left; the last area is then reused. Example: with two opened areas, the first child takes
    /// one at random and the other three share the remaining one. The creature then hides its own
    /// unit and escapes.
    /// </summary>
    public void MakeBlackCorps()
    {
        ClearCorps();
        var sefiraList = new List<Sefira>
            (PlayerModel.instance.GetOpenedAreaList());
        
        if (sefiraList.Count == 0)
            return;

        for (int i = 0; i < _blackCorpGenCount; i++)
        {
            Sefira sefira = null;
            if (sefiraList.Count > 1)
            {
                sefira = sefiraList[UnityEngine.Random.Range(0, sefiraList.Count)];
                sefiraList.Remove(sefira);
            }
            else
            {
                sefira = sefiraList[0];
            }

            PassageObjectModel genPos = GetRandomPassage(sefira);
            ChildCreatureModel child = MakeChildCreature(model);
            long id = child.instanceId;
            BlackCorpsData data = new BlackCorpsData()
            {
                id = id,
                child = child,
                sefira = sefira.sefiraEnum
            };
            child.GetMovableNode().Assign(genPos.GetRandomMovableNode());
            MakeAppearEffect(child.GetMovableNode());
            (child.script as BlackCorps).SetPinkCorps(this, sefira.sefiraEnum);
            _blackCorps.Add(id, data);
        }
        Unit.gameObject.SetActive(false);
        model.Escape();
    }

    /// <summary>
    /// On a missing key TryGetValue leaves the result null, which MakeSound treats as "play
    /// nothing".
    /// </summary>
    public string GetSoundSrc(string key)
    {
        string soundSrc = string.Empty;
        if (!model.metaInfo.soundTable.TryGetValue(key, out soundSrc))
        {
            Debug.Log("Failed To load Sound src : " + key);
        }
        return soundSrc;
    }

    public override SoundEffectPlayer MakeSound(string src)
    {
        string soundSrc = string.Empty;
        SoundEffectPlayer player = null;
        soundSrc = GetSoundSrc(src);
        if (!string.IsNullOrEmpty(soundSrc))
        {
            player = SoundEffectPlayer.PlayOnce(soundSrc, this.movable.GetCurrentViewPosition());
        }
        return player;
    }
}

/// <summary>
/// All variants share one buff type with ONLY_ONE duplication, so CloseSkill's lookup by type finds
/// whichever variant was added. If the buffed unit dies, the whole skill ends.
/// </summary>
public class PinkCorpsBuf : UnitBuf
{
    public PinkCorps pink;
    public float DamageFactor = 1;
    public PinkCorpsBuf(UnitModel target, PinkCorps pink)
    {
        type = UnitBufType.PINKCORPSBUF;
        duplicateType = BufDuplicateType.ONLY_ONE;
        this.pink = pink;
    }

    public override void FixedUpdate()
    {
        
    }

    public override void OnUnitDie()
    {
        pink.EndSkill();
    }
}

/// <summary>
/// Agents at or above level 3 get 0.8 as the value returned from OnTakeDamage.
/// </summary>
public class PinkCorpsProtectBuf : PinkCorpsBuf
{
    public PinkCorpsProtectBuf(UnitModel owner, PinkCorps pink) : base(owner, pink)
    {
        DamageFactor = 0.8f;
    }

    public override float OnTakeDamage(UnitModel attacker, DamageInfo damageInfo)
    {
        return DamageFactor;
    }
}

/// <summary>
/// Agents below level 3 get 0.4 as the value returned from OnTakeDamage, paired with the loss of
/// control applied in AddBuf.
/// </summary>
public class PinkCorpsLoveBuf : PinkCorpsBuf
{
    public PinkCorpsLoveBuf(UnitModel owner, PinkCorps pink) : base(owner, pink)
    {
        DamageFactor = 0.4f;
    }

    public override float OnTakeDamage(UnitModel attacker, DamageInfo damageInfo)
    {
        return DamageFactor;
    }
}

/// <summary>
/// Swaps the worker to this creature's special animator with a unique face while control is lost,
/// and restores the default animator when the action is destroyed.
/// </summary>
public class PinkCorpsUncontrollable : UncontrollableAction
{
    WorkerModel model;

    public PinkCorpsUncontrollable(WorkerModel worker) : base()
    {
        model = worker;
    }

    public override void Init()
    {
        WorkerUnit workerUnit = model.GetWorkerUnit();
        workerUnit.animChanger.ChangeAnimatorWithUniqueFace(WorkerSpine.AnimatorName.PinkCorpsAgentCTRL, true);
    }

    public override void OnDestroy()
    {
        WorkerUnit workerUnit = model.GetWorkerUnit();
        workerUnit.animChanger.ChangeAnimator();
    }
}

#region Apostle
namespace WhiteNightSpace
{
    /// <summary>
    /// Saves an agent's name, front hair, hair colour and instance id, and rebuilds them from a
    /// save dictionary.
    /// </summary>
    [Serializable]
    public class ApostleData
    {
        public int NameId;
        public string Name;
        public WorkerSprite.WorkerSpriteSaveData.Pair hairData;
        public WorkerSprite.WorkerSpriteSaveData.ColorData hairColor;
        public long instId;
        public ApostleData(AgentModel agent)
        {
            NameId = agent._agentName.id;
            hairData = agent.spriteData.saveData.FrontHair;
            hairColor = agent.spriteData.saveData.HairColor;
            instId = agent.instanceId;
            Name = agent.GetUnitName();
        }
        /// <summary>
        /// Fields start at -1 or null so missing keys leave recognisable defaults; a missing hair
        /// colour becomes opaque white (all channels 1) instead of staying null.
        /// </summary>
        public ApostleData(Dictionary<string, object> data)
        {
            NameId = -1;
            hairData = null;
            hairColor = null;
            instId = -1;

            GameUtil.TryGetValue<int>(data, "NameId", ref NameId);
            GameUtil.TryGetValue<WorkerSprite.WorkerSpriteSaveData.Pair>(data, "HairData", ref hairData);
            GameUtil.TryGetValue<WorkerSprite.WorkerSpriteSaveData.ColorData>(data, "HairColor", ref hairColor);
            if (hairColor == null)
            {
                hairColor = new WorkerSprite.WorkerSpriteSaveData.ColorData()
                {
                    a = 1,
                    r = 1,
                    g = 1,
                    b = 1
                };
            }
            GameUtil.TryGetValue<long>(data, "isntId", ref instId);

            GameUtil.TryGetValue<string>(data, "Name", ref Name);
        }

        /// <summary>
        /// Uses the same keys that the dictionary constructor reads, including "isntId", so saved
        /// data loads back into the same fields.
        /// </summary>
        public Dictionary<string, object> GetSaveData()
        {
            Dictionary<string, object> save = new Dictionary<string, object>()
            {
                { "NameId", NameId },
                { "HairData", hairData },
                { "HairColor", hairColor },
                { "isntId", instId },
                { "Name", Name }
            };
            return save;
        }
    }
}
#endregion
